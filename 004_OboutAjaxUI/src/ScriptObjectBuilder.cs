/*
 * What the two script-control bases share: stylesheet links, the client component type and script
 * references read from a class's attributes, the descriptor properties and events read from its
 * [ExtenderControlProperty] / [ExtenderControlEvent] properties, and client callbacks routed to
 * its [ExtenderControlMethod] methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI
{
    public static class ScriptObjectBuilder
    {
        /// <summary>
        /// Links the stylesheet once per page: in the page header, or by a client script in a partial update.
        /// </summary>
        public static void RegisterCss(Control control, string url)
        {
            Page page = control.Page;
            string key = "Obout.Ajax.UI.css:" + url;
            if (page.Items.Contains(key))
                return;
            page.Items[key] = true;
            ScriptManager sm = ScriptManager.GetCurrent(page);
            if (page.Header != null && (sm == null || !sm.IsInAsyncPostBack))
            {
                HtmlLink link = new HtmlLink();
                link.Href = url;
                link.Attributes["rel"] = "stylesheet";
                link.Attributes["type"] = "text/css";
                page.Header.Controls.Add(link);
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(control, typeof(ScriptObjectBuilder), key,
                    "(function(){var l=document.createElement('link');l.rel='stylesheet';l.href='" + HttpUtility.JavaScriptStringEncode(url) +
                    "';document.getElementsByTagName('head')[0].appendChild(l);})();", true);
            }
        }

        internal static ScriptManager GetScriptManager(Control control)
        {
            ScriptManager sm = ScriptManager.GetCurrent(control.Page);
            if (sm == null)
                throw new InvalidOperationException("A ScriptManager is required on the page to use " + control.GetType().FullName + ".");
            return sm;
        }

        internal static string RemoveSessionId(string url)
        {
            return Regex.Replace(url, @"\(S\([A-Za-z0-9_]+\)\)/", "");
        }

        // the class and its base classes, base first
        static IEnumerable<Type> Chain(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            return chain;
        }

        static IEnumerable<T> Attributes<T>(Type type) where T : Attribute
        {
            return type.GetCustomAttributes(typeof(T), false).Cast<T>();
        }

        /// <summary>
        /// The component type named by the nearest [ClientScriptResource] up the class chain.
        /// </summary>
        static string GetComponentType(Type type)
        {
            foreach (Type t in Chain(type).Reverse())
                foreach (ClientScriptResourceAttribute a in Attributes<ClientScriptResourceAttribute>(t))
                    if (!string.IsNullOrEmpty(a.ComponentType))
                        return a.ComponentType;
            return null;
        }

        /// <summary>
        /// One descriptor of the component type for the control's element, filled by describe.
        /// </summary>
        internal static ScriptDescriptor[] GetScriptDescriptors(Control control, Action<ScriptComponentDescriptor> describe)
        {
            ScriptControlDescriptor descriptor = new HTMLEditor.Popups.DemandScriptDescriptor(GetComponentType(control.GetType()), control.ClientID);
            describe(descriptor);
            return new ScriptDescriptor[] { descriptor };
        }

        /// <summary>
        /// The base client script, then the scripts of the [RequiredScript] types (by load order,
        /// each with what it requires), then the class chain's own [ClientScriptResource] scripts, base first.
        /// </summary>
        internal static List<ScriptReference> GetScriptReferences(Type type)
        {
            List<ScriptReference> refs = new List<ScriptReference>();
            refs.Add(new ScriptReference(Constants.BaseScriptResourceName, typeof(ScriptObjectBuilder).Assembly.FullName));
            AddScripts(type, refs, new HashSet<Type>());
            return refs;
        }

        static void AddScripts(Type type, List<ScriptReference> refs, HashSet<Type> seen)
        {
            if (!seen.Add(type))
                return;
            foreach (Type t in Chain(type))
                foreach (RequiredScriptAttribute a in Attributes<RequiredScriptAttribute>(t).OrderBy(r => r.LoadOrder))
                    AddScripts(a.RequiredType, refs, seen);
            foreach (Type t in Chain(type))
                foreach (ClientScriptResourceAttribute a in Attributes<ClientScriptResourceAttribute>(t))
                    if (!refs.Any(r => r.Name == a.ResourcePath))
                        refs.Add(new ScriptReference(a.ResourcePath, t.Assembly.FullName));
        }

        /// <summary>
        /// Links the [ClientCssResource] stylesheets of the class chain.
        /// </summary>
        internal static void RegisterCssResources(Control control)
        {
            foreach (Type t in Chain(control.GetType()))
                foreach (ClientCssResourceAttribute a in Attributes<ClientCssResourceAttribute>(t).OrderBy(c => c.LoadOrder))
                    RegisterCss(control, control.Page.ClientScript.GetWebResourceUrl(t, a.ResourcePath));
        }

        static T Find<T>(PropertyDescriptor p) where T : Attribute
        {
            foreach (Attribute a in p.Attributes)
                if (a is T)
                    return (T)a;
            return null;
        }

        /// <summary>
        /// [ExtenderControlProperty] properties whose value should be serialized (it differs from
        /// [DefaultValue], or ShouldSerializeX says so) and [ExtenderControlEvent] properties that
        /// name a handler, under their [ClientPropertyName] or camel-cased name.
        /// </summary>
        internal static void DescribeComponent(object control, ScriptComponentDescriptor descriptor)
        {
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(control))
            {
                bool isEvent = Find<ExtenderControlEventAttribute>(p) != null;
                if (!isEvent && Find<ExtenderControlPropertyAttribute>(p) == null)
                    continue;
                ClientPropertyNameAttribute clientName = Find<ClientPropertyNameAttribute>(p);
                string name = clientName != null && !clientName.IsDefaultAttribute()
                    ? clientName.PropertyName : char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1);
                if (isEvent)
                {
                    string handler = p.GetValue(control) as string;
                    if (!string.IsNullOrEmpty(handler))
                        descriptor.AddEvent(name, handler);
                }
                else if (p.ShouldSerializeValue(control))
                    descriptor.AddProperty(name, p.GetValue(control));
            }
        }

        static MethodInfo FindCallbackMethod(Type type, string name)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ExtenderControlMethodAttribute a = (ExtenderControlMethodAttribute)Attribute.GetCustomAttribute(m, typeof(ExtenderControlMethodAttribute), true);
                if (a != null && a.IsScriptMethod && (name == null || m.Name == name))
                    return m;
            }
            return null;
        }

        internal static bool HasCallbackMethods(Type type)
        {
            return FindCallbackMethod(type, null) != null;
        }

        /// <summary>
        /// Runs the callback {"name": method, "args": [...]} on the control and returns its result as JSON.
        /// </summary>
        internal static string InvokeCallback(Control control, string argument)
        {
            JavaScriptSerializer json = new JavaScriptSerializer();
            IDictionary<string, object> call = (IDictionary<string, object>)json.DeserializeObject(argument);
            string name = call["name"] as string;
            MethodInfo method = FindCallbackMethod(control.GetType(), name);
            if (name == null || method == null)
                throw new InvalidOperationException(control.GetType().FullName + " has no client callback method '" + name + "'.");
            object given;
            IList values = call.TryGetValue("args", out given) ? given as IList : null;
            ParameterInfo[] parameters = method.GetParameters();
            if ((values == null ? 0 : values.Count) != parameters.Length)
                throw new ArgumentException("'" + name + "' takes " + parameters.Length + " arguments.");
            object[] args = new object[parameters.Length];
            for (int i = 0; i < args.Length; i++)
                args[i] = json.ConvertToType(values[i], parameters[i].ParameterType);
            try
            {
                return json.Serialize(method.Invoke(control, args));
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
