/*
 * The colour buttons of the fore- and back-colour groups: a fixed-colour button (a method button
 * applying the current colour, over a bar showing that colour) and a selector opening the colour
 * picker popup, which gives the fixed-colour button its new colour.
 */
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [ButtonsList(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ColorSelector", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class ColorSelector : ColorButton
    {
        /// <summary>
        /// ID of the fixed-colour button beside the selector.
        /// </summary>
        [Category("Behavior"), DefaultValue("")]
        public string FixedColorButtonID
        {
            get { return (string)(ViewState["FixedColorButtonID"] ?? ""); }
            set { ViewState["FixedColorButtonID"] = value; }
        }

        protected override int NumberInGlobal
        {
            get { return 63; }
        }

        protected override string BaseImageName
        {
            get { return "ed_selector"; }
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            Control fixedButton = FixedColorButtonID.Length > 0 ? NamingContainer.FindControl(FixedColorButtonID) : null;
            if (fixedButton != null)
                descriptor.AddProperty("fixedColorButtonID", fixedButton.ClientID);
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.FixedColorButton", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public abstract class FixedColorButton : CommonButton
    {
        ColorDiv _colorDiv;

        protected FixedColorButton()
            : base(HtmlTextWriterTag.Div)
        {
        }

        [Category("Appearance")]
        public virtual string DefaultColor { get; set; }

        /// <summary>
        /// The button applying the colour.
        /// </summary>
        [Browsable(false)]
        public MethodButton MethodButton { get; set; }

        /// <summary>
        /// The bar showing the colour.
        /// </summary>
        internal ColorDiv ColorDiv
        {
            get { return _colorDiv; }
        }

        internal new void EnsureChildControls()
        {
            base.EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            if (MethodButton != null)
                Controls.Add(MethodButton);
            _colorDiv = new ColorDiv();
            _colorDiv.Style[HtmlTextWriterStyle.BackgroundColor] = DefaultColor;
            Controls.Add(_colorDiv);
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            descriptor.AddProperty("defaultColor", DefaultColor);
            if (MethodButton != null)
                descriptor.AddProperty("methodButtonID", MethodButton.ClientID);
            descriptor.AddProperty("colorDivID", _colorDiv.ClientID);
        }
    }

    /// <summary>
    /// The colour bar of a fixed-colour button.
    /// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ColorDiv", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    internal class ColorDiv : CommonButton
    {
        public ColorDiv()
            : base(HtmlTextWriterTag.Div)
        {
            CssClass = "oae_colordiv";
        }

        public override string DefaultToolTip
        {
            get { return ""; }
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [ButtonsList(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.FixedForeColor", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class FixedForeColor : FixedColorButton
    {
        private string _defaultColor = "#FF0000";

        public override string DefaultToolTip
        {
            get { return "Fore color"; }
        }

        [DefaultValue("#FF0000")]
        public override string DefaultColor
        {
            get { return _defaultColor; }
            set { _defaultColor = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            MethodButton = new MethodButtonInternal();
            MethodButton.CssClass = "";
        }

        protected override void OnPreRender(EventArgs e)
        {
            EnsureChildControls();
            (MethodButton as MethodButtonInternal).SetNumberInGlobal = 16;
            MethodButton.AssignButtonImages("ed_forecolor");
            base.OnPreRender(e);
        }
    }
}
