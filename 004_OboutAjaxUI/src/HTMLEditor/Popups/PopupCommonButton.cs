/*
 * Abstract script-control base shared by the editor's popups and buttons. It registers the common
 * popup client script and gives each instance a name sent to the client as "name". It renders as a
 * div unless the tag constructor picks another element, and it keeps a lazily created list of
 * controls it exports.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Base class for all popups and buttons
    /// </summary>
    [
        ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupCommonButton", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js"),
        RequiredScript(typeof(CommonToolkitScripts)),
        RequiredScript(typeof(HTMLEditor)),
        PersistChildren(false),
        ParseChildren(true)
    ]
    public abstract class PopupCommonButton : ScriptControlBase
    {
        /// <summary>
        /// "Resource container"
        /// </summary>
        private Collection<Control> _exportedControls;

        /// <summary>
        /// Constructor with the given tag.
        /// </summary>
        public PopupCommonButton(HtmlTextWriterTag tag) : base(false, tag)
        {
        }

        /// <summary>
        /// Gets or sets name of the button or popup window.
        /// </summary>
        [
            Category("Behavior"),
            ClientPropertyName("name"),
            DefaultValue(""),
            ExtenderControlProperty
        ]
        public virtual string Name { get { return name; } set { name = value; } }
        /// <summary>
        /// Starts as an empty string, matching DefaultValue(""), so an unset name is never read as
        /// null.
        /// </summary>
        private string name = string.Empty;

        internal Collection<Control> ExportedControls
        {
            get
            {
                // Created on first access, so instances that never export controls allocate no
                // list.
                if (_exportedControls == null)
                {
                    _exportedControls = new Collection<Control>();
                }
                return _exportedControls;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PopupCommonButton() : base(false, HtmlTextWriterTag.Div)
        {
        }        
    }
}
