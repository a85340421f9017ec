/*
 * A text-area mode panel that receives commands from the client through post-back events and
 * passes them up the control tree as CommandEventArgs bubble events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor
{
    [
        ClientCssResource("Obout.Ajax.UI.HTMLEditor.Front.HtmlPanel.css"),
        ClientScriptResource("Obout.Ajax.UI.HTMLEditor.HtmlPanel", "Obout.Ajax.UI.HTMLEditor.Front.EditPanel.js"),
        ParseChildren(true),
        PersistChildren(false)
    ]
    [ToolboxItem(false)]
    internal class HtmlPanel : ModePanel, IPostBackEventHandler
    {
        /// <summary>
        /// The panel renders as a textarea element.
        /// </summary>
        public HtmlPanel() : base(System.Web.UI.HtmlTextWriterTag.Textarea)
        {
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            // An empty argument is ignored. Otherwise every enclosing UpdatePanel is switched to
            // conditional update mode, and the argument is read as a JSON object with name and
            // args. For {"name":"Save","args":[1]} the bubbled command is "save", with args as
            // deserialized by JavaScriptSerializer. Submit validates the page first, as a submit
            // button does.
            if (!string.IsNullOrEmpty(eventArgument))
            {
                Control parent = Parent;
                while(parent != null)
                {
                    if (parent is UpdatePanel)
                        ((UpdatePanel) parent).UpdateMode = UpdatePanelUpdateMode.Conditional;
                    parent = parent.Parent;
                }

                JavaScriptSerializer ser = new JavaScriptSerializer();
                Dictionary<string, object> res = ser.DeserializeObject(eventArgument) as Dictionary<string, object>;
                string name = (string)res["name"];
                object args = res["args"];
                if (name.ToLower() == "submit")
                    Page.Validate();
                RaiseBubbleEvent(this, new CommandEventArgs(name.ToLower(), args));
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Empty rows and cols attributes are added before base pre-rendering. The control then
            // registers for post-back handling and requests a post-back event reference so the
            // page emits the post-back script.
            Attributes.Add("rows", "");
            Attributes.Add("cols", "");
            base.OnPreRender(e);

            Page.RegisterRequiresPostBack(this);
            Page.ClientScript.GetPostBackEventReference(this, null);
        }
    }
}
