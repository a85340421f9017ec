using System;
using System.Web;
using System.Web.UI;
using System.Reflection;
using System.Collections;

namespace DrameTec
{
    /**
     * This class will perform operations which are required when
     * the control is placed in a AJAX (asynchronous) enabled page.
     *
     * It checks the type of ScriptManager (ASP.NET or Microsft) and
     * loads its methods dynamically in order to not require the user
     * to have both libraries in order to use this helper.
     */

    public class ScriptManagerHelper
    {

        private System.Type smType;
        private bool haveSM = false;

        private object AjaxSM = null;

        private bool isAjax = false;

        /**
         * This method will load the correct ScriptManager instance.
         */
        public ScriptManagerHelper(Control control)
        {
            if (control.Page == null)
                return;

            haveSM = true;

            foreach (DictionaryEntry entry in control.Page.Items)
            {
                if (entry.Key.ToString().IndexOf("Microsoft.Web.UI.ScriptManager") >= 0 || entry.Key.ToString().IndexOf("System.Web.UI.ScriptManager") >= 0 || entry.Key.ToString().IndexOf("System.Web.UI.IScriptManager") >= 0)
                {
                    isAjax = true;
                    AjaxSM = entry.Value;
                    smType = AjaxSM.GetType();

                    if (smType.FullName == "AjaxControlToolkit.ToolkitScriptManager")
                        smType = smType.BaseType;

                    break;
                }
            }
        }

        /**
         * Returns a boolean indicating if the page is AJAX enabled.
         */
        public bool IsAjax
        {
            get { return isAjax; }
        }

        /**
         * Returns a boolean indicating if we are in an asynchronous callback.
         */
        public bool IsInAsyncCallback
        {
            get
            {
                if (isAjax)
                {
                    return bool.Parse(
                        smType.GetProperty("IsInAsyncPostBack").GetValue(AjaxSM, null).ToString());
                }

                return false;
            }
        }

        /**
         * Registers a client script include in the appropriate
         * script manager for a specific control.
         */
        public void RegisterClientScriptInclude(Control control, string key, string url)
        {
            if (isAjax)
            {
                smType.GetMethod("RegisterClientScriptInclude",
                    new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string) })
                    .Invoke(AjaxSM,
                        new object[] { control, control.GetType(), key, url });
            }
            else if (haveSM)
            {
                control.Page.ClientScript.RegisterClientScriptInclude(key, url);
            }
        }

        /**
         * Registers a client script resource in the appropriate
         * script manager for a specific control.
         */
        public void RegisterClientScriptResource(Control control, string url)
        {
            if (isAjax)
            {
                smType.GetMethod("RegisterClientScriptResource",
                    new Type[] { typeof(Control), typeof(Type), typeof(string) })
                    .Invoke(AjaxSM, new object[] { control, control.GetType(), url });
            }
            else if (haveSM)
            {
                control.Page.ClientScript.RegisterClientScriptResource(control.GetType(),
                    url);
            }
        }

        /**
         * Registers a startup script in the appropriate
         * script manager for a specific control.
         */
        public void RegisterStartupScript(Control control, string key,
            string script, bool includeScriptTags)
        {
            if (isAjax)
            {
                smType.GetMethod("RegisterStartupScript",
                    new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string), typeof(bool) })
                    .Invoke(AjaxSM,
                        new object[] { control, control.GetType(), key, script, includeScriptTags });
            }
            else if (haveSM)
            {
                control.Page.ClientScript.RegisterStartupScript(control.GetType(), key,
                    script, includeScriptTags);
            }
        }

        /**
         * Registers a client script block in the appropriate
         * script manager for a specific control.
         */
        public void RegisterClientScriptBlock(Control control, string key,
            string script, bool includeScriptTags)
        {
            if (isAjax)
            {
                smType.GetMethod("RegisterClientScriptBlock",
                    new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string), typeof(bool) })
                    .Invoke(AjaxSM,
                        new object[] { control, control.GetType(), key, script, includeScriptTags });
            }
            else if (haveSM)
            {
                control.Page.ClientScript.RegisterClientScriptBlock(control.GetType(), key,
                    script, includeScriptTags);
            }
        }

        /**
         * Registers a hidden field in the appropriate script manager for a
         * specific control.
         */
        public void RegisterHiddenField(Control control, string name, string value)
        {
            if (isAjax)
            {
                smType.GetMethod("RegisterHiddenField",
                    new Type[] { typeof(System.Web.UI.Control), typeof(string), typeof(string) }).Invoke(
                        AjaxSM,
                        new object[] { control, name, value });
            }
            else if (haveSM)
            {
                control.Page.ClientScript.RegisterHiddenField(name, value);
            }
        }
    }
}
