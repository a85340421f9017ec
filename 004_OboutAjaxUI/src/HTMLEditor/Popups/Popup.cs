/*
 * Base of the editor's dialogs. A popup is held by a popup holder (preloaded in the page, or fetched
 * on demand) and renders a title bar with a close button, a container with the content its subclass
 * fills in (FillContent), and for OK/Cancel popups a row with those two buttons. It tells its client
 * component the fields (name -> element id) and handlers (name -> component id) the subclass
 * registers. Texts are localized under the popup's class: "Title", "Fields.<name>",
 * "Fields.<group>.<name>", "Buttons.<name>".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [ClientCssResource("Obout.Ajax.UI.HTMLEditor.Popups.Popup.css")]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.Popup", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public abstract class Popup : PopupCommonButton, INamingContainer
    {
        Collection<Control> _content;
        Collection<RegisteredField> _registeredFields;
        Collection<RegisteredField> _registeredHandlers;
        HtmlGenericControl _container;
        CloseButton _close;
        PopupBGIButton _ok, _cancel;
        HTMLEditorLocalizationReader __rm;
        internal bool chieldrenCreated;

        protected Popup()
            : base(HtmlTextWriterTag.Div)
        {
            CssClass = "oae_popup";
        }

        protected virtual string DefaultTitle
        {
            get { return ""; }
        }

        /// <summary>
        /// Whether the popup opens beside the button that opens it (else in the middle of the window).
        /// </summary>
        protected virtual bool AttachedToButton
        {
            get { return true; }
        }

        /// <summary>
        /// Whether the popup closes when the user clicks outside it.
        /// </summary>
        protected virtual bool AutoClose
        {
            get { return true; }
        }

        /// <summary>
        /// Whether the popup takes the size of its content.
        /// </summary>
        [Category("Appearance"), DefaultValue(false)]
        public virtual bool AutoDimensions
        {
            get { return (bool)(ViewState["AutoDimensions"] ?? false); }
            set { ViewState["AutoDimensions"] = value; }
        }

        /// <summary>
        /// ID of the element the client wraps in a form of its own (for uploads).
        /// </summary>
        protected virtual string InsideFormId
        {
            get { return ""; }
        }

        /// <summary>
        /// Tells apart popups of one type.
        /// </summary>
        [Category("Behavior"), DefaultValue("")]
        public virtual string Identity
        {
            get { return (string)(ViewState["Identity"] ?? ""); }
            set { ViewState["Identity"] = value; }
        }

        /// <summary>
        /// URL of a style sheet the popup needs.
        /// </summary>
        [Browsable(false)]
        public string AdditionalCss { get; set; }

        [Browsable(false)]
        public PopupHolder PopupHolder { get; set; }

        internal Control Owner { get; set; }

        internal Control Substitute { get; set; }

        protected Collection<Control> Content
        {
            get
            {
                if (_content == null)
                    _content = new Collection<Control>();
                return _content;
            }
        }

        protected HtmlGenericControl Container
        {
            get { return _container; }
        }

        protected Collection<RegisteredField> RegisteredFields
        {
            get
            {
                if (_registeredFields == null)
                    _registeredFields = new Collection<RegisteredField>();
                return _registeredFields;
            }
        }

        protected Collection<RegisteredField> RegisteredHandlers
        {
            get
            {
                if (_registeredHandlers == null)
                    _registeredHandlers = new Collection<RegisteredField>();
                return _registeredHandlers;
            }
        }

        protected Control Ok
        {
            get { return _ok; }
        }

        protected Control Cancel
        {
            get { return _cancel; }
        }

        /// <summary>
        /// The popups that buttons inside this one open.
        /// </summary>
        internal Collection<Popup> InnerPopups
        {
            get
            {
                Collection<Popup> result = new Collection<Popup>();
                foreach (Control c in Content)
                    findInner(c, result);
                return result;
            }
        }

        void findInner(Control control, Collection<Popup> result)
        {
            Popup related = control is PopupCallerBGI ? (control as PopupCallerBGI).RelatedPopup
                : control is PopupCallerImage ? (control as PopupCallerImage).RelatedPopup : null;
            if (related != null && !result.Contains(related))
                result.Add(related);
            foreach (Control c in control.Controls)
                findInner(c, result);
        }

        public virtual bool IsIdentical(Popup popup)
        {
            return popup != null && popup.GetType() == GetType();
        }

        public bool IsHebrew()
        {
            return Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft;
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

        internal void initRm(Page page)
        {
            __rm = new HTMLEditorLocalizationReader(page);
        }

        /// <summary>
        /// Creates the children of a popup that may not be in the control tree yet.
        /// </summary>
        internal void EnsureChildControls(Page page)
        {
            if (Page == null && page != null)
                Page = page;
            EnsureChildControls();
        }

        protected string GetFromResource(string name, string defaultValue)
        {
            return _rm.GetString(GetType(), name, defaultValue);
        }

        protected string GetTitle(Type type, string defaultValue)
        {
            return _rm.GetString(type, "Title", defaultValue);
        }

        internal string GetField(string name, string defaultValue)
        {
            return GetFromResource("Fields." + name, defaultValue);
        }

        internal string GetField(string group, string name, string defaultValue)
        {
            return GetFromResource("Fields." + group + "." + name, defaultValue);
        }

        internal string iGetField(string group, string name, string defaultValue)
        {
            return GetField(group, name, defaultValue);
        }

        protected string GetButton(string name, string defaultValue)
        {
            return GetFromResource("Buttons." + name, defaultValue);
        }

        internal string internalGetButton(string name, string defaultValue)
        {
            return GetButton(name, defaultValue);
        }

        protected virtual void FillContent()
        {
        }

        protected override void CreateChildControls()
        {
            HtmlGenericControl title = new HtmlGenericControl("div");
            title.Attributes["class"] = "oae_popup_title";
            _close = new CloseButton();
            title.Controls.Add(_close);
            title.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(GetTitle(GetType(), DefaultTitle))));
            Controls.Add(title);
            _container = new HtmlGenericControl("div");
            _container.Attributes["class"] = "oae_popup_container";
            Controls.Add(_container);
            FillContent();
            foreach (Control c in Content)
                _container.Controls.Add(c);
            if (this is OkCancelPopup)
            {
                HtmlGenericControl buttons = new HtmlGenericControl("div");
                buttons.Attributes["class"] = "oae_popup_buttons";
                _ok = new PopupBGIButton();
                _ok.Name = "OK";
                _ok.Text = GetButton("OK", "OK");
                _cancel = new PopupBGIButton();
                _cancel.Name = "Cancel";
                _cancel.Text = GetButton("Cancel", "Cancel");
                buttons.Controls.Add(_ok);
                buttons.Controls.Add(_cancel);
                Controls.Add(buttons);
            }
            chieldrenCreated = true;
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (!string.IsNullOrEmpty(AdditionalCss) && !IsDesign)
                ScriptObjectBuilder.RegisterCss(this, AdditionalCss);
            base.OnPreRender(e);
        }

        static Dictionary<string, string> ids(Collection<RegisteredField> fields)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (RegisteredField f in fields)
                d[f.Name] = f.Control.ClientID;
            return d;
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            RegisteredHandlers.Add(new RegisteredField("Close", _close));
            descriptor.AddProperty("registeredFields", ids(RegisteredFields));
            descriptor.AddProperty("registeredHandlers", ids(RegisteredHandlers));
            descriptor.AddProperty("attachedToButton", AttachedToButton);
            descriptor.AddProperty("autoClose", AutoClose);
            descriptor.AddProperty("autoDimensions", AutoDimensions);
            if (Identity.Length > 0)
                descriptor.AddProperty("identity", Identity);
            if (InsideFormId.Length > 0)
                descriptor.AddProperty("insideFormId", InsideFormId);
        }
    }

    /// <summary>
    /// A popup button showing an image (Obout.Ajax.UI.HTMLEditor.Images.&lt;BaseImageName&gt;.gif).
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupImageButton", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public abstract class PopupImageButton : PopupCommonButton
    {
        protected PopupImageButton()
            : base(HtmlTextWriterTag.Img)
        {
            CssClass = "oae_popup_imagebutton";
        }

        protected abstract string BaseImageName { get; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!IsDesign)
                writer.AddAttribute(HtmlTextWriterAttribute.Src, Page.ClientScript.GetWebResourceUrl(typeof(PopupImageButton), "Obout.Ajax.UI.HTMLEditor.Images." + BaseImageName + ".gif"));
            writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
            base.AddAttributesToRender(writer);
        }
    }

    /// <summary>
    /// An image button that opens another popup.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupCallerImage", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public abstract class PopupCallerImage : PopupImageButton
    {
        Popup _ownerPopup;

        protected PopupCallerImage(Popup ownerPopup)
        {
            _ownerPopup = ownerPopup;
        }

        [Browsable(false)]
        public abstract Popup RelatedPopup { get; internal set; }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            if (RelatedPopup == null || IsDesign)
                return;
            RelatedPopup.PopupHolder = _ownerPopup.PopupHolder;
            descriptor.AddProperty("relatedPopupClassName", RelatedPopup.GetType().AssemblyQualifiedName);
            descriptor.AddProperty("popupIdentity", RelatedPopup.Identity);
            descriptor.AddProperty("ownerPopupClientID", _ownerPopup.ClientID);
            if (RelatedPopup.PopupHolder != null)
            {
                if (!string.IsNullOrEmpty(RelatedPopup.PopupHolder.ClientID))
                    descriptor.AddProperty("popupHolderId", RelatedPopup.PopupHolder.ClientID);
                else
                    RelatedPopup.PopupHolder.AddLateBindControlIDs(ClientID);
            }
        }
    }

    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.RefreshButton", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public class RefreshButton : PopupImageButton
    {
        protected override string BaseImageName
        {
            get { return "RefreshButton"; }
        }

        public override string Name
        {
            get { return "RefreshButton"; }
        }
    }

    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.AddFolderButton", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public class AddFolderButton : PopupCallerImage
    {
        Popup _relatedPopup;

        public AddFolderButton(Popup ownerPopup)
            : base(ownerPopup)
        {
        }

        [Browsable(false)]
        public override Popup RelatedPopup
        {
            get
            {
                if (_relatedPopup == null)
                    _relatedPopup = new AddFolderPopup();
                return _relatedPopup;
            }
            internal set { _relatedPopup = value; }
        }

        protected override string BaseImageName
        {
            get { return "AddFolderButton"; }
        }
    }

    /// <summary>
    /// The images of a folder (IconsFolder) to pick one from; a click on an image calls the client's
    /// insertIcon(url).
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.Icons", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public class Icons : Popup
    {
        [Category("Behavior"), DefaultValue("~/App_Obout/HTMLEditor/Icons/")]
        public string IconsFolder
        {
            get { return (string)(ViewState["IconsFolder"] ?? "~/App_Obout/HTMLEditor/Icons/"); }
            set { ViewState["IconsFolder"] = value; }
        }

        [DefaultValue(true)]
        public sealed override bool AutoDimensions
        {
            get { return true; }
            set { base.AutoDimensions = value; }
        }

        protected override string DefaultTitle
        {
            get { return "Insert icon"; }
        }

        protected override void FillContent()
        {
            HtmlGenericControl div = new HtmlGenericControl("div");
            string folder = IsDesign || Page == null ? null : Page.MapPath(IconsFolder);
            if (folder != null && Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder))
                {
                    string ext = Path.GetExtension(file).ToLowerInvariant();
                    if (ext != ".gif" && ext != ".png" && ext != ".jpg" && ext != ".jpeg")
                        continue;
                    string url = VirtualPathUtility.ToAbsolute(VirtualPathUtility.AppendTrailingSlash(IconsFolder) + Path.GetFileName(file));
                    HtmlImage image = new HtmlImage();
                    image.Src = url;
                    image.Attributes["onclick"] = "insertIcon(\"" + HttpUtility.JavaScriptStringEncode(url) + "\")";
                    div.Controls.Add(image);
                }
            Content.Add(div);
        }
    }
}
