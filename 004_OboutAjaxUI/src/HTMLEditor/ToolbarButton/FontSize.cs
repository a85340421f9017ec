/*
 * A font-size drop-down, tied to design mode, offering seven sizes in points. The constructor sets
 * the select width to 70 pixels. The overridden SelectWidth only redeclares that value as its
 * designer default; reads and writes still go to the base property. The options are rebuilt on
 * each read of PreDefinedOptions.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Select Button on the Toolbar for specialized list
    /// with predefined font sizes.
    /// </summary>
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ButtonsList(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.FontSize", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class FontSize : DesignModeSelectButton
    {
        public FontSize()
            : base()
        {
            // This width agrees with the DefaultValue "70px" on SelectWidth, so the designer sees
            // the constructed width as the default and does not persist it.
            SelectWidth = new Unit(70, UnitType.Pixel);
        }


        protected override Collection<SelectOption> PreDefinedOptions
        {
            get
            {
                Collection<SelectOption> options = new Collection<SelectOption>();
                SelectOption option;

                option = new SelectOption();
                // Value is the CSS size that gets applied. Text prefixes the entry's position, 1
                // to 7, and the space in "( 8 pt)" pads the single-digit size to line up with the
                // two-digit ones.
                option.Value = "8pt";
                option.Text = "1 ( 8 pt)";
                options.Add(option);

                option = new SelectOption();
                option.Value = "10pt";
                option.Text = "2 (10 pt)";
                options.Add(option);

                option = new SelectOption();
                option.Value = "12pt";
                option.Text = "3 (12 pt)";
                options.Add(option);

                option = new SelectOption();
                option.Value = "14pt";
                option.Text = "4 (14 pt)";
                options.Add(option);

                option = new SelectOption();
                option.Value = "18pt";
                option.Text = "5 (18 pt)";
                options.Add(option);

                option = new SelectOption();
                option.Value = "24pt";
                option.Text = "6 (24 pt)";
                options.Add(option);

                option = new SelectOption();
                option.Value = "36pt";
                option.Text = "7 (36 pt)";
                options.Add(option);

                return options;
            }
        }


        [DefaultValue(typeof(Unit), "70px")]
        [Category("Appearance")]
        public override Unit SelectWidth
        {
            get
            {
                // The property passes straight through to the base; the override only adds the
                // DefaultValue and Category attributes.
                return base.SelectWidth;
            }
            set
            {
                base.SelectWidth = value;
            }
        }


        public override string DefaultLabel
        {
            get
            {
                return "Size";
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
