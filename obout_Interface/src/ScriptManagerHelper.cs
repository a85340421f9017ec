using System;
using System.Web.UI;
using System.Web;
using System.Reflection;


namespace Obout.Interface
{
    public class ScriptManagerHelper
    {
        private Type smType;
        private Control control;
        private bool haveSM = false;
        private object AjaxSM = null;
        public bool isAjax = false;

        public ScriptManagerHelper(Control control)
        {
            this.control = control;
            if (control.Page == null) return;
            haveSM = true;
            foreach (System.Collections.DictionaryEntry de in control.Page.Items)
            {
                if ((de.Key.ToString().IndexOf("Microsoft.Web.UI.ScriptManager") >= 0) ||
                    (de.Key.ToString().IndexOf("System.Web.UI.ScriptManager") >= 0) ||
                    (de.Key.ToString().IndexOf("System.Web.UI.IScriptManager") >= 0))
                {
                    isAjax = true;
                    AjaxSM = de.Value;
                    smType = AjaxSM.GetType();
                    if (smType.FullName == "AjaxControlToolkit.ToolkitScriptManager")
                        smType = smType.BaseType;
                    break;
                }
            }
        }

        public bool IsClientScriptIncludeRegistered(string key)
        {
            if (isAjax)
            {
                return false;
            }
            if (haveSM)
            {
                return control.Page.ClientScript.IsClientScriptIncludeRegistered(key);
            }
            return false;
        }

        public void RegisterClientScriptInclude(string key, string url)
        {
            if (isAjax)
            {
                smType.GetMethod("RegisterClientScriptInclude", new Type[]{typeof(Control), typeof(Type), typeof(string), typeof(string)}).Invoke(AjaxSM, new object[]{control, control.GetType(), key, url});
            }
            else
            {
                if (haveSM)
                {
                    control.Page.ClientScript.RegisterClientScriptInclude(key, url);
                }
            }
        }

        public void RegisterClientScriptResource(string url)
        {
            if (isAjax)
            {
                smType.GetMethod("RegisterClientScriptResource", new Type[] { typeof(Control), typeof(Type), typeof(string) }).Invoke(AjaxSM, new object[] { control, control.GetType(), url });
            }
            else
            {
                if (haveSM)
                {
                    control.Page.ClientScript.RegisterClientScriptResource(control.GetType(), url);
                }
            }
        }
        
        public void RegisterClientScriptResource(Control control, string url)
        {
            if (isAjax)
            {
                smType.GetMethod("RegisterClientScriptResource", new Type[] { typeof(Control), typeof(Type), typeof(string) }).Invoke(AjaxSM, new object[] { control, control.GetType(), url });
            }
            else
            {
                if (haveSM)
                {
                    control.Page.ClientScript.RegisterClientScriptResource(control.GetType(), url);
                }
            }
        }

        public void RegisterStartupScript(string key, string script, bool includeScriptTags)
        {
            if (isAjax)
            {
                smType.GetMethod("RegisterStartupScript", new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string), typeof(bool) }).Invoke(AjaxSM, new object[] { control, control.GetType(), key, script, includeScriptTags });
            }
            else
            {
                if (haveSM)
                {
                    control.Page.ClientScript.RegisterStartupScript(control.GetType(), key, script, includeScriptTags);
                }
            }
        }

        public bool IsClientScriptBlockRegistered(string key)
        {
            if (isAjax)
            {
                return false;
            }
            if (haveSM)
            {
                return control.Page.ClientScript.IsClientScriptBlockRegistered(key);
            }
            return false;
        }

        public void RegisterClientScriptBlock(Control control, string key, string script, bool includeScriptTags)
        {
            if (isAjax)
            {
                smType.GetMethod("RegisterClientScriptBlock", new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string), typeof(bool) }).Invoke(AjaxSM, new object[] { control, control.GetType(), key, script, includeScriptTags });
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
            if (isAjax)
            {
                smType.GetMethod("RegisterHiddenField", new Type[] { typeof(Control), typeof(string), typeof(string) }).Invoke(AjaxSM, new object[] { control, name, value });
            }
            else
            {
                if (haveSM)
                {
                    control.Page.ClientScript.RegisterHiddenField(name, value);
                }
            }
        }

        public bool IsInAsyncCallback
        {
            get
            {

                if (isAjax)
                {
                    return bool.Parse(smType.GetProperty("IsInAsyncPostBack").GetValue(AjaxSM, null).ToString());
                }
                else
                { return false; }
            }
        }
    }

}
