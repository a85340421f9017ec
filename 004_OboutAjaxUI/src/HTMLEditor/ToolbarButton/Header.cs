/*
 * Defines a design-mode select button that lists the heading levels H1 to H6, uses "No Header" as
 * its default option text and is 90 pixels wide. PreDefinedOptions builds a fresh list on every
 * read. SelectWidth is overridden only to attach designer metadata, and that metadata's default
 * must match the width set in the constructor.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web;

    #region Html 
    
    /// <summary>
    /// a Header button/selector
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ButtonsList(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.Header", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    public class Header : DesignModeSelectButton
    {
        /// <summary>
        /// set some default values
        /// </summary>
        public Header()
        {
            // Must stay equal to the DefaultValue attribute on SelectWidth ("90px"). If the two
            // differ, the designer treats the constructor's width as a changed value and persists
            // it.
            SelectWidth = Unit.Pixel(90);
        }
        
        protected override Collection<SelectOption> PreDefinedOptions
        {
            get
            {
                // Each option pairs a tag-name value with display text; for example, Value "H3" is
                // shown as "Header 3". The options are listed in the order they are added here.
                Collection<SelectOption> option = new Collection<SelectOption>();
                option.Add(new SelectOption { Value = "H1", Text = "Header 1" });
                option.Add(new SelectOption { Value = "H2", Text = "Header 2" });
                option.Add(new SelectOption { Value = "H3", Text = "Header 3" });
                option.Add(new SelectOption { Value = "H4", Text = "Header 4" });
                option.Add(new SelectOption { Value = "H5", Text = "Header 5" });
                option.Add(new SelectOption { Value = "H6", Text = "Header 6" });
                return option;
            }
        }
        
        #region Implement abstract props

        [Category ( "Appearance" )]
        [DefaultValue(typeof(Unit), "90px")]
        public override Unit SelectWidth 
        { 
        	get { return base.SelectWidth; }
        	set { base.SelectWidth = value; }
        }

        public override string DefaultLabel
        {
            get
            {
                return "Header";
            }
        }

        public override string DefaultOptionText
        {
            get
            {
                return "No Header";
            }
        }

        public override string DefaultToolTip
        {
            get
            {
                // Returns an empty string rather than null as the default tool tip.
                return "";
            }
        }

        #endregion
    }
    #endregion
}
