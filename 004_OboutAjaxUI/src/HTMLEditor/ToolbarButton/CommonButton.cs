/*
 * Bases of the toolbar buttons. A button is a control inside a toolbar; it does not register its
 * client component with the script manager itself: the toolbar collects each button's descriptor
 * (GetSmallScriptDescriptors) and its client creates the buttons. A button tells the client the modes
 * it is active in (activeModesIds, "0;1;2"), its tooltip is localized ("ToolTip" key) with
 * DefaultToolTip as fallback. ImageButton renders an image named by RegisterButtonImages or
 * BaseImageName (embedded as Obout.Ajax.UI.HTMLEditor.Images.<name>.gif); SelectButton a label and
 * a drop-down list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [RequiredScript(typeof(HTMLEditor))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommonButton", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public abstract class CommonButton : ScriptControlBase
    {
        HTMLEditorLocalizationReader __rm;

        protected CommonButton(HtmlTextWriterTag tag)
            : base(false, tag)
        {
        }

        internal HTMLEditorLocalizationReader _rm
        {
            get
            {
                if (__rm == null)
                    __rm = new HTMLEditorLocalizationReader(IsDesign ? null : Page);
                return __rm;
            }
            set { __rm = value; }
        }

        /// <summary>
        /// Tooltip used when the localization gives none.
        /// </summary>
        public abstract string DefaultToolTip { get; }

        /// <summary>
        /// Modes of the editor in which the button is shown.
        /// </summary>
        [Browsable(false)]
        public virtual Collection<ActiveModeType> ActiveModes
        {
            get { return new Collection<ActiveModeType>() { ActiveModeType.Design }; }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ExtenderControlProperty, ClientPropertyName("activeModesIds")]
        public string ActiveModesIds
        {
            get
            {
                string ids = "";
                foreach (ActiveModeType mode in ActiveModes)
                    ids += (ids.Length > 0 ? ";" : "") + (int)mode;
                return ids;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeActiveModesIds()
        {
            return IsRenderingScript && DoooSerializeActiveModesIds();
        }

        /// <summary>
        /// Whether ActiveModesIds differs from what the client type assumes.
        /// </summary>
        protected virtual bool DoooSerializeActiveModesIds()
        {
            return true;
        }

        /// <summary>
        /// Whether the button has a pressed and a released state.
        /// </summary>
        protected virtual bool IsStatus
        {
            get { return false; }
        }

        /// <summary>
        /// Semicolon separated URLs of style sheets the button needs in the edit panel's document.
        /// </summary>
        [Category("Appearance"), DefaultValue("")]
        public virtual string AdditionalCSS
        {
            get { return (string)(ViewState["AdditionalCSS"] ?? ""); }
            set { ViewState["AdditionalCSS"] = value; }
        }

        [Browsable(false), DefaultValue(false)]
        public bool IgnoreTab { get; set; }

        [Browsable(false), DefaultValue(false)]
        public bool PreservePlace { get; set; }

        protected string GetFromResource(string name, string defaultValue)
        {
            return _rm.GetString(GetType(), name, defaultValue);
        }

        /// <summary>
        /// An image source as context-menu items give it: a "&lt;%$ WebResource:name,type %&gt;" expression
        /// becomes the resource's URL; anything else ("[N]": the N-th global image) is left to the client.
        /// </summary>
        protected string ResolveImageSrc(string src)
        {
            Match m = Regex.Match(src, @"^<%\$\s*WebResource:\s*([^,\s]+)\s*,.*%>$");
            if (!m.Success || IsDesign)
                return src;
            return Page.ClientScript.GetWebResourceUrl(typeof(CommonButton), m.Groups[1].Value);
        }

        internal virtual void CreateChilds(DesignerWithMapPath designer)
        {
            Controls.Clear();
            CreateChildControls();
            ChildControlsCreated = true;
        }

        internal List<Popups.DemandScriptDescriptor> GetSmallScriptDescriptors()
        {
            List<Popups.DemandScriptDescriptor> list = new List<Popups.DemandScriptDescriptor>();
            foreach (ScriptDescriptor d in ((IScriptControl)this).GetScriptDescriptors())
                list.Add((Popups.DemandScriptDescriptor)d);
            return list;
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (ToolTip.Length == 0 && !IsDesign)
                ToolTip = GetFromResource("ToolTip", DefaultToolTip);
            base.OnPreRender(e);
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            if (IsStatus)
                descriptor.AddProperty("isStatus", true);
            if (PreservePlace)
                descriptor.AddProperty("preservePlace", true);
            if (IgnoreTab)
                descriptor.AddProperty("ignoreTab", true);
        }

        // the toolbar creates the client component, not the script manager
        protected override void Render(HtmlTextWriter writer)
        {
            RenderBeginTag(writer);
            RenderContents(writer);
            RenderEndTag(writer);
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ImageButton", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public abstract class ImageButton : CommonButton
    {
        string _imageName;

        protected ImageButton()
            : base(HtmlTextWriterTag.Img)
        {
        }

        /// <summary>
        /// The button's place among the editor's images (context-menu items name images as "[N]").
        /// </summary>
        protected virtual int NumberInGlobal
        {
            get { return -1; }
        }

        /// <summary>
        /// The image used when no RegisterButtonImages call names one.
        /// </summary>
        protected virtual string BaseImageName
        {
            get { return ""; }
        }

        protected void RegisterButtonImages(string baseName)
        {
            _imageName = baseName;
        }

        internal void AssignButtonImages(string baseName)
        {
            _imageName = baseName;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            string name = _imageName ?? BaseImageName;
            if (name.Length > 0 && !IsDesign)
                writer.AddAttribute(HtmlTextWriterAttribute.Src, Page.ClientScript.GetWebResourceUrl(typeof(ImageButton), "Obout.Ajax.UI.HTMLEditor.Images." + name + ".gif"));
            writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
            base.AddAttributesToRender(writer);
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            if (NumberInGlobal >= 0)
                descriptor.AddProperty("numberInGlobal", NumberInGlobal);
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.SelectButton", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public abstract class SelectButton : CommonButton
    {
        HtmlGenericControl _select;

        protected SelectButton()
            : base(HtmlTextWriterTag.Div)
        {
            CssClass = "oae_toolbar_select";
        }

        protected virtual Collection<SelectOption> PreDefinedOptions
        {
            get { return new Collection<SelectOption>(); }
        }

        public virtual string DefaultLabel
        {
            get { return ""; }
        }

        public virtual string DefaultOptionText
        {
            get { return ""; }
        }

        [Category("Appearance"), DefaultValue(typeof(Unit), "")]
        public virtual Unit SelectWidth
        {
            get { return (Unit)(ViewState["SelectWidth"] ?? Unit.Empty); }
            set { ViewState["SelectWidth"] = value; }
        }

        protected override void CreateChildControls()
        {
            HtmlGenericControl label = new HtmlGenericControl("span");
            label.Controls.Add(new LiteralControl(GetFromResource("Label", DefaultLabel)));
            Controls.Add(label);
            _select = new HtmlGenericControl("select");
            if (!SelectWidth.IsEmpty)
                _select.Style[HtmlTextWriterStyle.Width] = SelectWidth.ToString();
            _select.Controls.Add(new LiteralControl("<option value=\"\">" + GetFromResource("DefaultOptionText", DefaultOptionText) + "</option>"));
            foreach (SelectOption option in PreDefinedOptions)
                _select.Controls.Add(new LiteralControl("<option value=\"" + option.Value + "\">" + option.Text + "</option>"));
            Controls.Add(_select);
        }

        protected override void OnPreRender(EventArgs e)
        {
            EnsureChildControls();
            string id = _select.ClientID;
            base.OnPreRender(e);
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            descriptor.AddElementProperty("select", _select.ClientID);
        }
    }
}
