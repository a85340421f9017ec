/*
 * Abstract toolbar button that renders as a div and gets its inner content from an optional
 * ContentTemplate. OnInit instantiates the template once and stores the result in Content.
 * CreateChildControls then moves everything in Content into Controls ahead of the base children.
 * The designer path through CreateChilds empties Content first. Template content appears only if
 * OnInit has run before CreateChildControls.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.ObjectModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [RequiredScript(typeof(CommonToolkitScripts))]
    [PersistChildren(false)]
    [ParseChildren(true)]
    public abstract class BoxButton : CommonButton
    {
        #region Fields (2) 

        private ITemplate _contentTemplate;
        private Collection<Control> _content;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Constructor
        /// </summary>
        public BoxButton()
            : base(HtmlTextWriterTag.Div)
        { }

        #endregion Constructors 

        #region Properties (2) 

        /// <summary>
        /// Gets or sets template to be used for displaying each
        /// button caption
        /// </summary>
        [Browsable(false)]
        [MergableProperty(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate
        {
            get { return _contentTemplate; }
            set { _contentTemplate = value; }
        }

        protected Collection<Control> Content
        {
            get
            {
                if (null == _content)
                {
                    _content = new Collection<Control>();
                }
                return _content;
            }
        }

        #endregion Properties 

        #region Methods (3) 

        // Protected Methods (2) 

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (_contentTemplate != null)
            {
                // The template is instantiated inside a fresh wrapper Control, so its whole output
                // enters Content as a single child; with no template, Content stays empty.
                Control c = new Control();
                _contentTemplate.InstantiateIn(c);
                Content.Add(c);
            }
        }

        protected override void CreateChildControls()
        {
            for (int i = 0; i < Content.Count; i++)
                    Controls.Add(Content[i]);
            base.CreateChildControls();
        }

        internal override void CreateChilds(DesignerWithMapPath designer)
        {
            // Drops template content instantiated during OnInit before the base rebuild, so a
            // later CreateChildControls adds none of it.
            Content.Clear();
            base.CreateChilds(designer);
        }

        #endregion Methods 
    }
}
