/*
 * Looks in the page's Items dictionary for an entry whose key names a script manager type, and
 * keeps that object and its runtime type. Each Register method then calls the same-named method on
 * that object by reflection, looking it up on the type's base type when that base is not Control.
 * When no such entry was found, it uses the page's ClientScript instead, provided the control had
 * a page. IsInAsyncCallback reads IsInAsyncPostBack from the same object. The page is examined
 * only in the constructor, so an instance reflects the control's page at the moment it was built.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Web.UI;

namespace DrameTec.SlideMenu
{
    internal class ScriptManagerHelper
    {
        /// <summary>
        /// Set true whenever the control had a Page at construction, even if no script manager
        /// entry is found; it gates the ClientScript path.
        /// </summary>
        private bool haveSM = false;
        /// <summary>
        /// The type whose methods are looked up; it stays null unless a matching Items entry is
        /// found.
        /// </summary>
        private Type smType;
        private object AjaxSM;
        /// <summary>
        /// True only when a matching Items key was found; every method branches on it first.
        /// </summary>
        public bool isAjax = false;
        public ScriptManagerHelper(Control control)
        {
            // Without a page both flags stay false, so every Register method does nothing and
            // IsInAsyncCallback returns false.
            if (control.Page == null)
            {
                return;
            }
            haveSM = true;
            // Keys are matched by substring on their ToString text, and the break below means the
            // first matching entry wins.
            foreach (DictionaryEntry item in control.Page.Items)
            {
                if (item.Key.ToString().IndexOf("Microsoft.Web.UI.ScriptManager") >= 0 || item.Key.ToString().IndexOf("System.Web.UI.ScriptManager") >= 0 || item.Key.ToString().IndexOf("System.Web.UI.IScriptManager") >= 0)
                {
                    this.isAjax = true;
                    this.AjaxSM = item.Value;
                    this.smType = AjaxSM.GetType();
                    // Compared by full name, so no reference to the toolkit is needed; moving to
                    // the base type makes later lookups target the type it derives from.
                    if (this.smType.FullName == "AjaxControlToolkit.ToolkitScriptManager")
                    {
                        this.smType = this.smType.BaseType;
                    }
                    break;
                }
            }

        }

        public bool IsInAsyncCallback
        {
            // The && short-circuits, so smType, which is null when isAjax is false, is never
            // touched in that case; the reflected value is unboxed to bool.
            get { return this.isAjax && (bool)this.smType.GetProperty("IsInAsyncPostBack").GetValue(this.AjaxSM, null); }
        }

        public void RegisterClientScriptInclude(Control control, string key, string url)
        {
            if (this.isAjax)
            {
                // If smType derives directly from Control, the method is found on smType itself;
                // for any deeper type the lookup moves one level up to its base type.
                if (this.smType.BaseType != typeof(Control))
                {
                    MethodInfo met = this.smType.BaseType.GetMethod("RegisterClientScriptInclude", new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string) });
                    // The control's concrete type is passed as the Type argument, so keys are
                    // scoped to that type.
                    met.Invoke(this.AjaxSM, new object[] { control, control.GetType(), key, url });
                }
                else
                {
                    MethodInfo met = this.smType.GetMethod("RegisterClientScriptInclude", new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string) });
                    met.Invoke(this.AjaxSM, new object[] { control, control.GetType(), key, url });
                }
            }
            else
            {
                // Reached when no script manager entry was found; haveSM only confirms that the
                // control had a page.
                if (haveSM)
                {
                    control.Page.ClientScript.RegisterClientScriptInclude(key, url);
                }
            }
        }

        public void RegisterClientScriptResource(Control control, string url)
        {
            if (this.isAjax)
            {
                if (this.smType.BaseType != typeof(Control))
                {
                    MethodInfo met = this.smType.BaseType.GetMethod("RegisterClientScriptResource", new Type[] { typeof(Control), typeof(Type), typeof(string) });
                    met.Invoke(this.AjaxSM, new object[] { control, control.GetType(), url });
                }
                else
                {
                    MethodInfo met = this.smType.GetMethod("RegisterClientScriptResource", new Type[] { typeof(Control), typeof(Type), typeof(string) });
                    met.Invoke(this.AjaxSM, new object[] { control, control.GetType(), url });
                }
            }
            else
            {
                if (haveSM)
                {
                    // The control's type tells ASP.NET which assembly holds the resource, and url
                    // is the resource name.
                    control.Page.ClientScript.RegisterClientScriptResource(control.GetType(), url);
                }
            }
        }

    
        public void RegisterStartupScript(Control control, string key, string script, bool includeScriptTags)
        {

            if (this.isAjax)
            {
                if (this.smType.BaseType != typeof(Control))
                {
                    // The same two-level lookup, with a five-argument signature that ends in the
                    // script-tags flag.
                    MethodInfo met = this.smType.BaseType.GetMethod("RegisterStartupScript", new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string), typeof(bool) });
                    met.Invoke(this.AjaxSM, new object[] { control, control.GetType(), key, script, includeScriptTags });
                }
                else
                {
                    MethodInfo met = this.smType.GetMethod("RegisterStartupScript", new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string), typeof(bool) });
                    met.Invoke(this.AjaxSM, new object[] { control, control.GetType(), key, script, includeScriptTags });
                }
            }
            else
            {
                if (haveSM)
                {
                    // When includeScriptTags is true, ASP.NET wraps the script in script tags;
                    // otherwise the text is emitted as given.
                    control.Page.ClientScript.RegisterStartupScript(control.GetType(), key, script, includeScriptTags);
                }
            }
        }

        /// <summary>
        /// Registers a script that is emitted near the top of the form, using the same branching as
        /// RegisterStartupScript.
        /// </summary>
        public void RegisterClientScriptBlock(Control control, string key, string script, bool includeScriptTags)
        {
            if (this.isAjax)
            {
                if (this.smType.BaseType != typeof(Control))
                {
                    MethodInfo met = this.smType.BaseType.GetMethod("RegisterClientScriptBlock", new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string), typeof(bool) });
                    met.Invoke(this.AjaxSM, new object[] { control, control.GetType(), key, script, includeScriptTags });
                }
                else
                {
                    MethodInfo met = this.smType.GetMethod("RegisterClientScriptBlock", new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string), typeof(bool) });
                    met.Invoke(this.AjaxSM, new object[] { control, control.GetType(), key, script, includeScriptTags });
                }
            }
            else
            {
                if (haveSM)
                {
                    control.Page.ClientScript.RegisterClientScriptBlock(control.GetType(), key, script, includeScriptTags);
                }
            }
        }

        public void RegisterHiddenField(Control control, string name, string value)
        {
            if (this.isAjax)
            {

                if (this.smType.BaseType != typeof(Control))
                {
                    // Hidden fields take no Type argument, so the signature is just Control,
                    // string and string.
                    MethodInfo met = this.smType.BaseType.GetMethod("RegisterHiddenField", new Type[] { typeof(Control), typeof(string), typeof(string) });
                    met.Invoke(this.AjaxSM, new object[] { control, name, value });
                }
                else
                {
                    MethodInfo met = this.smType.GetMethod("RegisterHiddenField", new Type[] { typeof(Control), typeof(string), typeof(string) });
                    met.Invoke(this.AjaxSM, new object[] { control, name, value });
                }
            }
            else
            {

                if (haveSM)
                {
                    // ClientScript takes only name and value here; the control serves only to
                    // reach its page.
                    control.Page.ClientScript.RegisterHiddenField(name, value);
                }
            }

        }
    }
}
