/*
 * Holds the CSS class names for the parts of a list box and turns the ones listed in
 * SerializeToJSON into an object literal. Every property stores its value in the inherited
 * ViewState under its own name and falls back to a fixed default class when unset. ItemsContainer
 * and SerializeToJSON override members of OboutDropDownListCssSettings. Most of the properties are
 * internal and so are hidden from code outside this assembly. The TypeConverter attribute ties
 * ListBoxCssSettingsConverter to this class for designer editing and string parsing.
 */
using System.Web.UI;
using System.ComponentModel;
using System.ComponentModel.Design;
using Obout.Interface;
using Obout.ListBox.Design;


namespace Obout.ListBox
{
    [TypeConverter(typeof(ListBoxCssSettingsConverter))]
    public class ListBoxCssSettings : OboutDropDownListCssSettings
    {
        #region Public properties

        /// <summary>
        /// For every property here, the DefaultValue string must stay equal to the getter's
        /// fallback. Designers compare values against it to decide whether to persist them, so a
        /// mismatch would write out defaults or drop real settings.
        /// </summary>
        [Description("CSS Class for the top container - Normal state")]
        [DefaultValue("ob_iLboITCN")]
        [Category("CSS Settings")]
        [Bindable(true)]
        internal string TopContainer_Normal
        {
            get
            {
                // A null entry means the property was never set, so the default class is returned.
                // A stored empty string is returned as it is and leaves the element with no class.
                object o = this.ViewState["TopContainer_Normal"];
                if (o != null)
                    return (string)o;
                return "ob_iLboITCN";
            }
            set
            {
                this.ViewState["TopContainer_Normal"] = value;
            }
        }

        [Category("CSS Settings")]
        [Description("CSS Class for the top container - Over state")]
        [DefaultValue("ob_iLboITCO")]
        [Bindable(true)]
        internal string TopContainer_Over
        {
            get
            {
                object o = this.ViewState["TopContainer_Over"];
                if (o != null)
                    return (string)o;
                return "ob_iLboITCO";
            }
            set
            {
                this.ViewState["TopContainer_Over"] = value;
            }
        }

        [Description("CSS Class for the top container - ActiveClosed state")]
        [DefaultValue("ob_iLboITCAC")]
        [Bindable(true)]
        [Category("CSS Settings")]
        internal string TopContainer_ActiveClosed
        {
            get
            {
                object o = this.ViewState["TopContainer_ActiveClosed"];
                if (o != null)
                    return (string)o;
                return "ob_iLboITCAC";
            }
            set
            {
                this.ViewState["TopContainer_ActiveClosed"] = value;
            }
        }

        [Description("CSS Class for the top container - ActiveOpen state")]
        [DefaultValue("ob_iLboITCAO")]
        [Bindable(true)]
        [Category("CSS Settings")]
        internal string TopContainer_ActiveOpen
        {
            get
            {
                object o = this.ViewState["TopContainer_ActiveOpen"];
                if (o != null)
                    return (string)o;
                return "ob_iLboITCAO";
            }
            set
            {
                this.ViewState["TopContainer_ActiveOpen"] = value;
            }
        }

        [Description("CSS Class for the top container - Disabled state")]
        [DefaultValue("ob_iLboITCD")]
        [Bindable(true)]
        [Category("CSS Settings")]
        internal string TopContainer_Disabled
        {
            get
            {
                object o = this.ViewState["TopContainer_Disabled"];
                if (o != null)
                    return (string)o;
                return "ob_iLboITCD";
            }
            set
            {
                this.ViewState["TopContainer_Disabled"] = value;
            }
        }

        [Description("CSS Class for the Input Element")]
        [DefaultValue("ob_iLboIE")]
        [Bindable(true)]
        [Category("CSS Settings")]
        internal string InputElement
        {
            get
            {
                object o = this.ViewState["InputElement"];
                if (o != null)
                    return (string)o;
                return "ob_iLboIE";
            }
            set
            {
                this.ViewState["InputElement"] = value;
            }
        }

        [Description("CSS Class for the Input Element when the EmptyText is displayed.")]
        [DefaultValue("ob_iLboIE_ET")]
        [Bindable(true)]
        [Category("CSS Settings")]
        internal string InputElement_EmptyText
        {
            get
            {
                object o = this.ViewState["InputElement_EmptyText"];
                if (o != null)
                    return (string)o;
                return "ob_iLboIE_ET";
            }
            set
            {
                this.ViewState["InputElement_EmptyText"] = value;
            }
        }

        [Description("CSS Class for the Input Element when the item images are displayed inside it.")]
        [DefaultValue("ob_iLboIE_WI")]
        [Bindable(true)]
        [Category("CSS Settings")]
        internal string InputElement_WithImage
        {
            get
            {
                object o = this.ViewState["InputElement_WithImage"];
                if (o != null)
                    return (string)o;
                return "ob_iLboIE_WI";
            }
            set
            {
                this.ViewState["InputElement_WithImage"] = value;
            }
        }

        [Description("CSS Class for the Left Side of the Top Container")]
        [DefaultValue("ob_iLboTL")]
        [Bindable(true)]
        [Category("CSS Settings")]
        internal string TopContainer_LeftSide
        {
            get
            {
                // Like TopContainer_Content and TopContainer_RightSide, this class is not part of
                // the SerializeToJSON output.
                object o = this.ViewState["TopContainer_LeftSide"];
                if (o != null)
                    return (string)o;
                return "ob_iLboTL";
            }
            set
            {
                this.ViewState["TopContainer_LeftSide"] = value;
            }
        }

        [Description("CSS Class for the Content of the Top Container")]
        [DefaultValue("ob_iLboTC")]
        [Bindable(true)]
        [Category("CSS Settings")]
        internal string TopContainer_Content
        {
            get
            {
                object o = this.ViewState["TopContainer_Content"];
                if (o != null)
                    return (string)o;
                return "ob_iLboTC";
            }
            set
            {
                this.ViewState["TopContainer_Content"] = value;
            }
        }

        [Description("CSS Class for the Right Side of the Top Container")]
        [DefaultValue("ob_iLboTR")]
        [Bindable(true)]
        [Category("CSS Settings")]
        internal string TopContainer_RightSide
        {
            get
            {
                object o = this.ViewState["TopContainer_RightSide"];
                if (o != null)
                    return (string)o;
                return "ob_iLboTR";
            }
            set
            {
                this.ViewState["TopContainer_RightSide"] = value;
            }
        }

        [Description("CSS Class for the Items Container")]
        [DefaultValue("ob_iLboIC")]
        [Bindable(true)]
        [Category("CSS Settings")]
        public override string ItemsContainer
        {
            // Overriding the base property gives the items container this control's own default
            // class. The converter fills it from position 3 of a comma-separated string.
            get
            {
                object o = this.ViewState["ItemsContainer"];
                if (o != null)
                    return (string)o;
                return "ob_iLboIC";
            }
            set
            {
                this.ViewState["ItemsContainer"] = value;
            }
        }

        [Description("CSS Class for the Items Container, when Mode is set to ListBox.")]
        [DefaultValue("ob_iLboIC_L")]
        [Bindable(true)]
        [Category("CSS Settings")]
        internal string ItemsContainer_ListBox
        {
            // Kept under its own ViewState key, separate from ItemsContainer. It is neither
            // written by SerializeToJSON nor set by the converter.
            get
            {
                object o = this.ViewState["ItemsContainer_ListBox"];
                if (o != null)
                    return (string)o;
                return "ob_iLboIC_L";
            }
            set
            {
                this.ViewState["ItemsContainer_ListBox"] = value;
            }
        }
        #endregion

        /// <summary>
        /// Builds a fixed set of eight entries under short keys. N, O, AC, AO and D hold the top
        /// container states, and IE, IE_ET and IE_WI hold the input element classes. With nothing
        /// set, the output begins "{'N': 'ob_iLboITCN','O': 'ob_iLboITCO'," and ends "'IE_WI':
        /// 'ob_iLboIE_WI'}". Values are placed inside single quotes as given. The keys are what the
        /// reading side looks up, so renaming one changes that contract.
        /// </summary>
        public override string SerializeToJSON()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("{");

            sb.Append("'N': '" + this.TopContainer_Normal + "',");
            sb.Append("'O': '" + this.TopContainer_Over + "',");
            sb.Append("'AC': '" + this.TopContainer_ActiveClosed + "',");
            sb.Append("'AO': '" + this.TopContainer_ActiveOpen + "',");
            sb.Append("'D': '" + this.TopContainer_Disabled + "',");
            sb.Append("'IE': '" + this.InputElement + "',");
            sb.Append("'IE_ET': '" + this.InputElement_EmptyText + "',");
            // This last entry has no trailing comma, so an entry added after it needs a comma put
            // on this line first.
            sb.Append("'IE_WI': '" + this.InputElement_WithImage + "'");
            sb.Append("}");

            return sb.ToString();
        }
    }
}
