using System;
using System.Web.UI;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Button that renders a box holding the controls of its content
    /// </summary>
    [System.Web.UI.PersistChildren(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupBoxButton", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    [ParseChildren(true)]
    public abstract class PopupBoxButton : PopupCommonButton
    {
        private ITemplate _contentTemplate;
        private Collection<Control> _content;

        /// <summary>
        /// Constructor. 
        /// </summary>
        public PopupBoxButton()
            : base(HtmlTextWriterTag.Div)
        {
            this.CssClass = "oae_popup_boxbutton";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tag">The tag that will be rendered by this control</param>
        public PopupBoxButton(HtmlTextWriterTag tag)
            : base(tag)
        {
            this.CssClass = "oae_popup_boxbutton";
        }

        /// <summary>
        /// Template of the content of the button
        /// </summary>
        [MergableProperty(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateInstance(TemplateInstance.Single)]
        [Browsable(false)]
        public ITemplate ContentTemplate
        {
            get { return _contentTemplate; }
            set { _contentTemplate = value; }
        }

        /// <summary>
        /// The controls rendered inside the button
        /// </summary>
        protected Collection<Control> Content
        {
            get
            {
                if (_content == null)
                {
                    _content = new Collection<Control>();
                }
                return _content;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (_contentTemplate != null)
            {
                Control container = new Control();
                _contentTemplate.InstantiateIn(container);
                Content.Add(container);
            }
        }

        protected override void CreateChildControls()
        {
            for (int i = 0; i < Content.Count; i++)
            {
                this.Controls.Add(Content[i]);
            }
            base.CreateChildControls();
        }
    }
}
