/*
 * The edit area of the editor: a design iframe, the HTML textarea (the field that is posted) and a
 * preview iframe, one of them shown per mode, and the context menu of design mode. It keeps the
 * content in view state, takes the posted content back from the HTML panel (raising ContentChanged
 * when it changed), and raises Command for the commands the HTML panel bubbles from its postback.
 * The toolbars of the editor are listed in Toolbars; their additional style sheets go to the client,
 * which links them into the design document.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [RequiredScript(typeof(HTMLEditor))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.EditPanel", "Obout.Ajax.UI.HTMLEditor.Front.EditPanel.js")]
    public class EditPanel : ScriptControlBase, IPopupsHandler
    {
        internal bool displayHtmlMarkup = true;
        internal Editor owner;
        ContextMenu.ContextMenu _contextMenu;
        Collection<Toolbar> _toolbars;
        ModePanel[] _panels;
        HTMLEditorLocalizationReader __rm;
        DesignerWithMapPath _designer;

        public EditPanel()
            : base(false, HtmlTextWriterTag.Div)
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

        internal new StateBag ViewState
        {
            get { return base.ViewState; }
        }

        public event EventHandler<PopupsAddedEventArgs> PopupsAdded;

        /// <summary>
        /// Occurs when the posted content differs from the content rendered before.
        /// </summary>
        [Category("Server Events")]
        public event ContentChangedEventHandler ContentChanged;

        /// <summary>
        /// Occurs when a command button of a toolbar posts back (Submit, Cancel, custom commands).
        /// </summary>
        [Category("Server Events")]
        public event CommandEventHandler Command;

        string _content = "";

        /// <summary>
        /// HTML content (kept in control state: the editor moves its table when it shows the quick-formatting
        /// panel, so the panel's place, which view state follows, differs between the requests).
        /// </summary>
        [Category("Appearance"), DefaultValue(""), Description("HTML content")]
        public virtual string Content
        {
            get { return _content; }
            set { _content = value ?? ""; }
        }

        /// <summary>
        /// The content without its tags, entities decoded.
        /// </summary>
        [Browsable(false)]
        public string PlainText
        {
            get { return HttpUtility.HtmlDecode(Regex.Replace(Content, "<[^>]*>", "")); }
        }

        /// <summary>
        /// The mode the panel starts in.
        /// </summary>
        [Category("Behavior"), DefaultValue(ActiveModeType.Design), ExtenderControlProperty, ClientPropertyName("activeMode")]
        public virtual ActiveModeType ActiveMode
        {
            get { return (ActiveModeType)(ViewState["ActiveMode"] ?? ActiveModeType.Design); }
            set { ViewState["ActiveMode"] = value; }
        }

        /// <summary>
        /// Whether the panel is the active one of its toolbars from the start (they show the buttons of its mode).
        /// </summary>
        [Category("Behavior"), DefaultValue(true), ExtenderControlProperty, ClientPropertyName("autoFocus")]
        public virtual bool AutoFocus
        {
            get { return (bool)(ViewState["AutoFocus"] ?? true); }
            set { ViewState["AutoFocus"] = value; }
        }

        /// <summary>
        /// ID of a context menu placed elsewhere, used instead of the panel's own.
        /// </summary>
        [Category("Behavior"), DefaultValue(""), IDReferenceProperty(typeof(ContextMenu.ContextMenu))]
        public virtual string ContextMenuID
        {
            get { return (string)(ViewState["ContextMenuID"] ?? ""); }
            set { ViewState["ContextMenuID"] = value; }
        }

        [Browsable(false)]
        public virtual ContextMenu.ContextMenu ContextMenu
        {
            get
            {
                if (ContextMenuID.Length > 0 && (_contextMenu == null || _contextMenu.ID != ContextMenuID))
                {
                    Control scope = owner != null ? (Control)owner : this;
                    ContextMenu.ContextMenu found = scope.FindControl(ContextMenuID) as ContextMenu.ContextMenu;
                    if (found != null)
                        _contextMenu = found;
                }
                return _contextMenu;
            }
            set { _contextMenu = value; }
        }

        /// <summary>
        /// The toolbars that work on this panel.
        /// </summary>
        [Browsable(false)]
        public Collection<Toolbar> Toolbars
        {
            get
            {
                if (_toolbars == null)
                    _toolbars = new Collection<Toolbar>();
                return _toolbars;
            }
        }

        /// <summary>
        /// Whether the browser is Internet Explorer.
        /// </summary>
        public static bool IE(Page page)
        {
            if (page == null || HttpContext.Current == null)
                return false;
            string agent = page.Request.UserAgent ?? "";
            return agent.Contains("MSIE") || agent.Contains("Trident");
        }

        internal virtual void ensureOnPopupHolderID()
        {
        }

        internal void SetDesigner(DesignerWithMapPath designer)
        {
            _designer = designer;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.RegisterRequiresControlState(this);
        }

        protected override object SaveControlState()
        {
            return new Pair(base.SaveControlState(), _content);
        }

        protected override void LoadControlState(object savedState)
        {
            Pair state = (Pair)savedState;
            base.LoadControlState(state.First);
            _content = (string)state.Second;
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            if (!displayHtmlMarkup)
                return;
            DesignPanel design = new DesignPanel();
            design._rm = _rm;
            _panels = new ModePanel[] { design, new HtmlPanel(), new PreviewPanel() };
            foreach (ModePanel panel in _panels)
                Controls.Add(panel);
            ContextMenu.ContextMenu menu = ContextMenu;
            if (menu != null && menu.Parent == null && !IsDesign)
            {
                menu.owner = this;
                Controls.Add(menu);
            }
        }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            CommandEventArgs command = args as CommandEventArgs;
            if (command == null)
                return false;
            if (Command != null)
                Command(this, command);
            return true;
        }

        internal void OnContentChanged()
        {
            if (ContentChanged != null)
                ContentChanged(this, EventArgs.Empty);
        }

        protected override void OnPreRender(EventArgs e)
        {
            EnsureChildControls();
            if (_panels != null)
                for (int i = 0; i < _panels.Length; i++)
                {
                    if (i == (int)ActiveMode)
                        _panels[i].Style.Remove(HtmlTextWriterStyle.Display);
                    else
                        _panels[i].Style[HtmlTextWriterStyle.Display] = "none";
                }
            base.OnPreRender(e);
            if (displayHtmlMarkup && !IsDesign)
                ScriptManager.RegisterOnSubmitStatement(this, typeof(EditPanel), ClientID, "var p = $find('" + ClientID + "'); if (p) p.save();");
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            if (!displayHtmlMarkup)
                return;
            descriptor.AddComponentProperty("designPanel", _panels[0].ClientID);
            descriptor.AddComponentProperty("htmlPanel", _panels[1].ClientID);
            descriptor.AddComponentProperty("previewPanel", _panels[2].ClientID);
            if (ContextMenu != null)
                descriptor.AddComponentProperty("contextMenu", ContextMenu.ClientID);
            string css = "", toolbars = "";
            foreach (Toolbar toolbar in Toolbars)
            {
                toolbars += (toolbars.Length > 0 ? ";" : "") + toolbar.ClientID;
                foreach (string url in (toolbar.AdditionalCSS + ";" + toolbar.AdditionalButtonsCSS).Split(';'))
                    if (url.Length > 0)
                        css += (css.Length > 0 ? ";" : "") + LocalResolveUrl(url);
            }
            if (toolbars.Length > 0)
                descriptor.AddProperty("toolbars", toolbars);
            if (css.Length > 0)
                descriptor.AddProperty("additionalCSS", css);
        }
    }

    /// <summary>
    /// One view of the edit panel's content. The panel that is a form field (the HTML textarea) renders
    /// the content and takes back the posted one; the client posts it HTML-encoded, so that request
    /// validation lets it through.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [RequiredScript(typeof(HTMLEditor))]
    public abstract class ModePanel : ScriptControlBase
    {
        protected ModePanel(HtmlTextWriterTag tag)
            : base(false, tag)
        {
        }

        internal EditPanel EditPanel
        {
            get { return Parent as EditPanel; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (TagKey == HtmlTextWriterTag.Textarea)
                writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (TagKey == HtmlTextWriterTag.Textarea && EditPanel != null)
            {
                writer.Write("\n");
                writer.WriteEncodedText(EditPanel.Content);
            }
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            base.LoadPostData(postDataKey, postCollection);
            string posted = postCollection[postDataKey];
            if (posted == null || EditPanel == null)
                return false;
            posted = HttpUtility.HtmlDecode(posted);
            if (posted == EditPanel.Content)
                return false;
            EditPanel.Content = posted;
            return true;
        }

        protected override void RaisePostDataChangedEvent()
        {
            EditPanel.OnContentChanged();
        }
    }

    /// <summary>
    /// The preview mode's iframe.
    /// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.PreviewPanel", "Obout.Ajax.UI.HTMLEditor.Front.EditPanel.js")]
    internal class PreviewPanel : ModePanel
    {
        public PreviewPanel()
            : base(HtmlTextWriterTag.Iframe)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Attributes.Add("frameborder", "0");
            Style.Add(HtmlTextWriterStyle.BorderWidth, "0px");
        }
    }
}
