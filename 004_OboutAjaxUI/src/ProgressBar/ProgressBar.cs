/*
 * Server side of a progress bar that runs as a client script component. It renders a div whose CSS
 * class is written explicitly, and it passes the format string and maximum value to the script
 * under the client names "format" and "maxValue". During load it registers a stylesheet, taken
 * either from StyleFile or from an embedded resource. Its control style always adds relative
 * positioning.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.ProgressBar
{
    /// <summary>
    /// This class represents a ProgressBar object.
    /// </summary>
    [ToolboxItem(false), ClientScriptResource("Obout.Ajax.UI.ProgressBar", "Obout.Ajax.UI.ProgressBar.ProgressBar.js"), RequiredScript(typeof(CommonToolkitScripts)), PersistChildren(false), ParseChildren(false)]
    public class ProgressBar : ScriptControlBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressBar"/> class.
        /// </summary>
        public ProgressBar()
            : base(false, HtmlTextWriterTag.Div) { }

        /// <summary>
        /// Gets / sets the format of the information string.
        /// </summary>
        /// <value>The information string format.</value>
        [DefaultValue("d% (c/m)")]
        [NotifyParentProperty(true)]
        [Category("Behavior")]
        [Description("The information string format")]
        [ClientPropertyName("format")]
        [ExtenderControlProperty()]
        public virtual string StringFormat
        {
            // Returns the default format when the value is unset or was set to null.
            get { return (string)ViewState["StringFormat"] ?? "d% (c/m)"; }
            set { ViewState["StringFormat"] = value; }
        }

        /// <summary>
        /// Gets / sets the maximum value of integer.
        /// </summary>
        /// <value>The maximum value.</value>
        [DefaultValue(100)]
        [Category("Behavior"), NotifyParentProperty(true)]
        [Description("The maximum integer value")]
        [ExtenderControlProperty()]
        [ClientPropertyName("maxValue")]
        public virtual int MaxValue
        {
            // Unset means 100; a stored value is unboxed as int.
            get { return (int)(ViewState["MaxValue"] ?? 100); }
            set { ViewState["MaxValue"] = value; }
        }

        /// <summary>
        /// Gets / sets the path for the internal style file.
        /// </summary>
        /// <value>The file.</value>
        [DefaultValue(typeof(string), "Empty")]
        [Category("Appearance"), Description("Style file path")]
        public string StyleFile
        {
            // An empty path means the embedded stylesheet is used, as StyleFileUrl shows.
            get { return (string)ViewState["StyleFile"] ?? string.Empty; }
            set { ViewState["StyleFile"] = value; }
        }

        /// <summary>
        /// Gets or sets the CSS class name.
        /// </summary>
        /// <value>The CSS class name.</value>
        [DefaultValue("obout_ajax__progressbar"), Category("Appearance")]
        public override string CssClass
        {
            get { return (string)ViewState["CssClass"] ?? "obout_ajax__progressbar"; }
            set { ViewState["CssClass"] = value; }
        }

        /// <summary>
        /// Gets / sets the URL of style file.
        /// </summary>
        /// <value>The style file URL.</value>
        [Description("URL of style file")]
        protected string StyleFileUrl
        {
            get
            {
                if (StyleFile.Length == 0)
                {
                    // Without a StyleFile, the URL points at the CSS file embedded in this
                    // assembly.
                    return Page.ClientScript.GetWebResourceUrl(typeof(ProgressBar), "Obout.Ajax.UI.ProgressBar.ProgressBar.css");
                }
                return LocalResolveUrl(StyleFile);
            }
        }

        /// <summary>
        /// Overrides the <see cref="OnPreRender"/> method.
        /// </summary>
        /// <param name="e">An object that contains event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Assigning Height to itself makes the control style exist through CreateControlStyle,
            // so the ProgressBarStyle and its position rule take part in rendering even when no
            // style was set.
            Height = Height;
        }

        /// <summary>
        /// Overrides the <see cref="OnLoad"/> method.
        /// </summary>
        /// <param name="e">An object that contains event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // The stylesheet is registered before the base load runs; StyleFileUrl needs Page, so
            // this must happen once the control is on a page.
            ScriptObjectBuilder.RegisterCss(this, StyleFileUrl);
            base.OnLoad(e);
        }

        /// <summary>
        /// Overrides the <see cref="AddAttributesToRender"/> method.
        /// </summary>
        /// <param name="writer">The <see cref="HtmlTextWriter"/> that renders the markup.</param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The class attribute is written from CssClass ahead of the base attributes, so the
            // default class is rendered when none was set.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// Creates the style of the control.
        /// </summary>
        /// <returns>The style</returns>
        protected override Style CreateControlStyle()
        {
            // The style is built over the control's own ViewState, so its properties are saved
            // with the control.
            ProgressBarStyle bar = new ProgressBarStyle(ViewState);
            return bar;
        }

        private sealed class ProgressBarStyle : Style
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ProgressBarStyle"/> class.
            /// </summary>
            /// <param name="state">The state.</param>
            public ProgressBarStyle(StateBag state)
                : base(state) { }

            /// <summary>
            /// Fills the style attributes.
            /// </summary>
            /// <param name="attributes">The attributes.</param>
            /// <param name="urlResolver">The URL resolver.</param>
            protected override void FillStyleAttributes
                (CssStyleCollection attributes, IUrlResolutionService urlResolver)
            {
                base.FillStyleAttributes(attributes, urlResolver);
                // Relative positioning is added after the base attributes on every render of the
                // style.
                attributes.Add(HtmlTextWriterStyle.Position, "relative");
            }
        }
    }
}
