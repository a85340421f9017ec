/*
 * A colour picker for a target input: a palette, shown in place or as a popup that the popup button
 * opens beside itself, which writes the picked colour ("#RRGGBB") into the target and, with
 * AutoPostBack, posts it back to raise ColorPostBack. Its first child is the palette's container,
 * which the client script fills.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.ColorPicker
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource("Obout.Ajax.UI.ColorPicker.ColorPickerExtender", "Obout.Ajax.UI.ColorPicker.ColorPicker.js")]
    public class ColorPickerExtender : ScriptControlBase, IPostBackEventHandler, INamingContainer
    {
        private ColorPickerLocalizationReader __rm;

        public ColorPickerExtender()
            : base(false, HtmlTextWriterTag.Div)
        {
        }

        private ColorPickerLocalizationReader _rm
        {
            get
            {
                if (__rm == null)
                    __rm = new ColorPickerLocalizationReader(IsDesign ? null : Page);
                return __rm;
            }
        }

        /// <summary>
        /// ID of the input that receives the picked colour (a control beside the extender, or a client id).
        /// </summary>
        [IDReferenceProperty, DefaultValue(""), Category("Behavior")]
        public string TargetControlID
        {
            get { return (string)ViewState["TargetControlID"] ?? string.Empty; }
            set { ViewState["TargetControlID"] = value; }
        }

        /// <summary>
        /// ID of the element that opens the popup (a control beside the extender, or a client id).
        /// </summary>
        [IDReferenceProperty, DefaultValue(""), Category("Behavior")]
        public string PopupButtonID
        {
            get { return (string)ViewState["PopupButtonID"] ?? string.Empty; }
            set { ViewState["PopupButtonID"] = value; }
        }

        /// <summary>
        /// Whether the palette is a popup opened by the popup button, or shown in place.
        /// </summary>
        [ExtenderControlProperty, DefaultValue(true), Category("Behavior")]
        public bool IsPopup
        {
            get { return (bool)(ViewState["IsPopup"] ?? true); }
            set { ViewState["IsPopup"] = value; }
        }

        /// <summary>
        /// Whether the popup closes when a colour is picked.
        /// </summary>
        [ExtenderControlProperty, DefaultValue(true), Category("Behavior")]
        public bool AutoClose
        {
            get { return (bool)(ViewState["AutoClose"] ?? true); }
            set { ViewState["AutoClose"] = value; }
        }

        /// <summary>
        /// Whether the picker has rounded corners.
        /// </summary>
        [DefaultValue(true), Category("Appearance")]
        public bool Curving
        {
            get { return (bool)(ViewState["Curving"] ?? true); }
            set { ViewState["Curving"] = value; }
        }

        /// <summary>
        /// Whether a top bar shows the caption and the colour under the pointer.
        /// </summary>
        [ExtenderControlProperty, DefaultValue(true), Category("Appearance")]
        public bool ShowTop
        {
            get { return (bool)(ViewState["ShowTop"] ?? true); }
            set { ViewState["ShowTop"] = value; }
        }

        /// <summary>
        /// Where the popup stands across the popup button: its left edges, centres or right edges in line.
        /// </summary>
        [ExtenderControlProperty, DefaultValue(HorizontalPositionType.Left), Category("Layout")]
        public HorizontalPositionType HorizontalPosition
        {
            get { return (HorizontalPositionType)(ViewState["HorizontalPosition"] ?? HorizontalPositionType.Left); }
            set { ViewState["HorizontalPosition"] = value; }
        }

        /// <summary>
        /// Where the popup stands along the popup button: above it, over its middle, or below it.
        /// </summary>
        [ExtenderControlProperty, DefaultValue(VerticalPositionType.Bottom), Category("Layout")]
        public VerticalPositionType VerticalPosition
        {
            get { return (VerticalPositionType)(ViewState["VerticalPosition"] ?? VerticalPositionType.Bottom); }
            set { ViewState["VerticalPosition"] = value; }
        }

        /// <summary>
        /// Whether picking a colour posts back and raises ColorPostBack.
        /// </summary>
        [ExtenderControlProperty, DefaultValue(false), Category("Behavior")]
        public bool AutoPostBack
        {
            get { return (bool)(ViewState["AutoPostBack"] ?? false); }
            set { ViewState["AutoPostBack"] = value; }
        }

        /// <summary>
        /// Path of a style file used instead of the embedded one.
        /// </summary>
        [DefaultValue(""), Category("Appearance")]
        public string StyleFile
        {
            get { return (string)ViewState["StyleFile"] ?? string.Empty; }
            set { ViewState["StyleFile"] = value; }
        }

        /// <summary>
        /// URL of the style file: StyleFile, or the embedded style.
        /// </summary>
        public string StyleFileUrl
        {
            get
            {
                if (StyleFile.Length == 0)
                    return Page.ClientScript.GetWebResourceUrl(typeof(ColorPickerExtender), "Obout.Ajax.UI.ColorPicker.ColorPicker.css");
                return LocalResolveUrl(StyleFile);
            }
        }

        /// <summary>
        /// The palette's container is the first child as soon as the children are asked for.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            HtmlGenericControl palette = new HtmlGenericControl("div");
            palette.ID = "palette";
            palette.Attributes["class"] = "ob_cpP";
            base.Controls.Add(palette);
        }

        #region ColorPostBack event

        private static readonly object EventColorPostBack = new object();

        public event ColorPostBackEventHandler ColorPostBack
        {
            add { Events.AddHandler(EventColorPostBack, value); }
            remove { Events.RemoveHandler(EventColorPostBack, value); }
        }

        protected virtual void OnColorPostBack(ColorPostBackEventArgs e)
        {
            ColorPostBackEventHandler handler = (ColorPostBackEventHandler)Events[EventColorPostBack];
            if (handler != null)
                handler(this, e);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            OnColorPostBack(new ColorPostBackEventArgs(eventArgument));
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (IsDesign)
                return;
            ScriptObjectBuilder.RegisterCss(this, StyleFileUrl);
            if (AutoPostBack)
                Page.ClientScript.GetPostBackEventReference(this, "");
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "ob_cp" + (IsPopup ? " ob_cp_popup" : "") + (Curving ? " ob_cp_curved" : ""));
            base.AddAttributesToRender(writer);
        }

        // a control beside the extender gives its client id; any other id is taken as a client id
        private string ResolveClientID(string id)
        {
            Control control = id.Length == 0 ? null : NamingContainer.FindControl(id);
            return control == null ? id : control.ClientID;
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            descriptor.AddProperty("targetControlID", ResolveClientID(TargetControlID));
            if (IsPopup)
                descriptor.AddProperty("popupButtonID", ResolveClientID(PopupButtonID));
            if (ShowTop)
                descriptor.AddProperty("caption", _rm.GetString(GetType(), "Caption", "Select color"));
            if (AutoPostBack)
                descriptor.AddProperty("uniqueID", UniqueID);
            base.DescribeComponent(descriptor);
        }
    }
}
