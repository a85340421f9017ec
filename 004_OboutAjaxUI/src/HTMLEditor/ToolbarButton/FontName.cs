/*
 * A font-family drop-down for the toolbar, tied to design mode through DesignModeSelectButton. Its
 * options are built fresh on every read of PreDefinedOptions, each pairing a display name with a
 * CSS font-family list. Its label reads "Font", with "default" as the text of the default choice.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web.UI;


namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Select Button on the Toolbar for specialized list
    /// with predefined font names.
    /// </summary>
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ButtonsList(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.FontName", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class FontName : DesignModeSelectButton
    {

        /// <summary>
        /// The collection keeps entries in the order they are added. Reusing the option variable
        /// works only because each entry gets a new SelectOption before Add; reusing one instance
        /// would add the same object repeatedly.
        /// </summary>
        protected override Collection<SelectOption> PreDefinedOptions
        {
            get
            {
                Collection<SelectOption> options = new Collection<SelectOption>();
                SelectOption option;

                option = new SelectOption();
                // Value is a CSS font-family list, and the browser uses the first installed font.
                // For example, Arial falls back to helvetica, then to any sans-serif font.
                option.Value = "arial,helvetica,sans-serif";
                option.Text = "Arial";
                options.Add(option);

                option = new SelectOption();
                option.Value = "courier new,courier,monospace";
                option.Text = "Courier New";
                options.Add(option);

                option = new SelectOption();
                option.Value = "georgia,times new roman,times,serif";
                option.Text = "Georgia";
                options.Add(option);

                option = new SelectOption();
                option.Value = "tahoma,arial,helvetica,sans-serif";
                option.Text = "Tahoma";
                options.Add(option);

                option = new SelectOption();
                option.Value = "times new roman,times,serif";
                option.Text = "Times New Roman";
                options.Add(option);

                option = new SelectOption();
                option.Value = "verdana,arial,helvetica,sans-serif";
                option.Text = "Verdana";
                options.Add(option);

                option = new SelectOption();
                // Impact and WingDings carry a single family with no generic fallback, so where
                // that font is not installed the browser's own default font is used.
                option.Value = "impact";
                option.Text = "Impact";
                options.Add(option);

                option = new SelectOption();
                option.Value = "wingdings";
                option.Text = "WingDings";
                options.Add(option);

                return options;
            }
        }


        public override string DefaultLabel
        {
            get
            {
                return "Font";
            }
        }

        public override string DefaultOptionText
        {
            get
            {
                return "default";
            }
        }


        public override string DefaultToolTip
        {
            get
            {
                return "";
            }
        }


    }
}
