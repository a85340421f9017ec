/*
 * Lets a control register scripts and hidden fields the same way whether or not an AJAX script
 * manager is on the page. The constructor searches the page's Items for an entry whose key names a
 * script manager, and if it finds one it keeps that object and its type. Each Register method then
 * calls the matching script manager method by reflection. Without a script manager the calls go to
 * Page.ClientScript instead, and with no page at all they do nothing. The lookup happens only in
 * the constructor, so build this once the control is on a page.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Web;
using System.Web.UI;

namespace DrameTec.Scheduler
{
    internal class ScriptManagerHelper
    {
        private bool haveSM;
        private Type smType;
        private object AjaxSM;
        public bool isAjax;
        /// <summary>
        /// Reports whether the current request is a partial AJAX postback; it is always false when
        /// no script manager was found.
        /// </summary>
        public bool IsInAsyncCallback
        {
            get
            {
                if (isAjax)
                {
                    // The IsInAsyncPostBack value is read by reflection and converted to a bool
                    // through its string form.
                    return Boolean.Parse(smType.GetProperty("IsInAsyncPostBack").GetValue(AjaxSM, null).ToString());
                }
                else return false;
            }
        }

        public ScriptManagerHelper(System.Web.UI.Control control)
        {
            // Without a page, both haveSM and isAjax stay false, so every Register method does
            // nothing.
            if (control.Page == null) return;
            this.haveSM = true;
            IDictionaryEnumerator enumerator = control.Page.Items.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Matches on a substring of the key, so any key containing one of these type names
                // counts; the first match wins and the scan stops.
                if ((enumerator.Key.ToString().IndexOf("Microsoft.Web.UI.ScriptManager") >= 0) ||
                   (enumerator.Key.ToString().IndexOf("System.Web.UI.ScriptManager") >= 0) ||
                   (enumerator.Key.ToString().IndexOf("System.Web.UI.IScriptManager") >= 0))
                {
                    this.isAjax = true;
                    this.AjaxSM = enumerator.Value;
                    this.smType = AjaxSM.GetType();

                    // Steps down to the base type, so the reflected method lookups below run
                    // against the base script manager type.
                    if (this.smType.FullName == "AjaxControlToolkit.ToolkitScriptManager") this.smType = this.smType.BaseType;

                    break;
                }
            }
        }
        public void RegisterClientScriptInclude(System.Web.UI.Control control, string key, string url)
        {
            if (isAjax)
            {
                // GetMethod needs the exact parameter list to pick this overload, and the
                // control's own type is passed as the key type.
                this.smType.GetMethod("RegisterClientScriptInclude", new Type[] { typeof(System.Web.UI.Control), typeof(Type), typeof(string), typeof(string) }).Invoke(this.AjaxSM, new object[] { control, control.GetType(), key, url });
            }
            else
            {
                // haveSM is true whenever the page existed at construction, so this branch falls
                // back to the page's ClientScript.
                if (haveSM)
                    control.Page.ClientScript.RegisterClientScriptInclude(key, url);
            }
        }

        public void RegisterClientScriptResource(System.Web.UI.Control control, string url)
        {
            if (isAjax)
            {
                this.smType.GetMethod("RegisterClientScriptResource", new Type[] { typeof(System.Web.UI.Control), typeof(Type), typeof(string) }).Invoke(this.AjaxSM, new object[] { control, control.GetType(), url });
            }
            else
            {
                if (haveSM)
                    control.Page.ClientScript.RegisterClientScriptResource(control.GetType(), url);
            }
        }

        public void RegisterStartupScript(System.Web.UI.Control control, string key, string script, bool includeScriptTags)
        {
            if (isAjax)
            {
                this.smType.GetMethod("RegisterStartupScript", new Type[] { typeof(System.Web.UI.Control), typeof(Type), typeof(string), typeof(string), typeof(bool) }).Invoke(this.AjaxSM, new object[] { control, control.GetType(), key, script, includeScriptTags });
            }
            else
            {
                if (haveSM)
                    control.Page.ClientScript.RegisterStartupScript(control.GetType(), key, script, includeScriptTags);
            }
        }
        public void RegisterClientScriptBlock(System.Web.UI.Control control, string key, string script, bool includeScriptTags)
        {
            if (isAjax)
            {
                this.smType.GetMethod("RegisterClientScriptBlock", new Type[] { typeof(System.Web.UI.Control), typeof(Type), typeof(string), typeof(string), typeof(bool) }).Invoke(this.AjaxSM, new object[] { control, control.GetType(), key, script, includeScriptTags });
            }
            else
            {
                if (haveSM)
                    control.Page.ClientScript.RegisterClientScriptBlock(control.GetType(), key, script, includeScriptTags);
            }
        }

        public void RegisterHiddenField(System.Web.UI.Control control, string name, string value)
        {
            if (isAjax)
            {
                // Unlike the other calls, this overload takes no type argument, so only the
                // control, name and value are passed.
                this.smType.GetMethod("RegisterHiddenField", new Type[] { typeof(System.Web.UI.Control), typeof(string), typeof(string) }).Invoke(this.AjaxSM, new object[] { control, name, value });
            }
            else
            {
                if (haveSM)
                    control.Page.ClientScript.RegisterHiddenField(name, value);
            }
        }
    }
}
