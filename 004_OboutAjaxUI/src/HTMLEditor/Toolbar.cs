/*
 * An ASP.NET AJAX toolbar control: it builds its child controls from template-loaded predefined
 * buttons followed by user-added buttons, gathers the popups those buttons open, and sends a
 * compact script description of every button to the client. CreateChildControls resolves the popup
 * holder, adds each button and walks button groups to collect popups, then raises PopupsAdded,
 * whose default handling moves those popups into the holder. Render first sets each button's
 * initial visibility from the starting edit panel's active mode and fills _scriptDescriptors.
 * DescribeComponent flattens that list into one array property. _rm, IgnoreTab and PreservePlace
 * are pushed down from the toolbar to every nested button.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.ObjectModel;
using System.Xml.XPath;
using System.IO;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using Obout.Ajax.UI.HTMLEditor.ToolbarButton;
namespace Obout.Ajax.UI.HTMLEditor
{
    #region Toolbar

    /// <summary>
    /// A toolbar control containing HTML Buttons and Drop-Down-Lists
    /// </summary>
    [
    ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Toolbar", "Obout.Ajax.UI.HTMLEditor.Front.Toolbar.js"),
    ClientCssResource("Obout.Ajax.UI.HTMLEditor.Front.Editor.css"),
    PersistChildren(false),
    ParseChildren(true),
    ToolboxItem(false),
    Designer(typeof(ToolbarDesigner))]
    [RequiredScript(typeof(HTMLEditor))]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [RequiredScript(typeof(ToolbarButton.CommonButton))]
    public class Toolbar : ScriptControlBase, IPopupsHandler, INamingContainer
    {
        #region Private Variables
        /// <summary>
        /// Popups collected from the buttons while child controls are created; they are not added
        /// to Controls here, only gathered to build the PopupsAdded argument.
        /// </summary>
        Collection<Control>
            _additionalControls;
        Collection<ToolbarButton.CommonButton>
            _addButtons;
        /// <summary>
        /// Replaced wholesale by the template result when ButtonsTemplate is set, and cleared by
        /// CreateChilds before a rebuild.
        /// </summary>
        Collection<ToolbarButton.CommonButton>
            _predefinedButtons;
        /// <summary>
        /// Either the toolbar's own lazily created holder or an external one that
        /// CreateChildControls finds through PopupHolderID.
        /// </summary>
        PopupHolder
            _popupHolder;
        /// <summary>
        /// Set once OnPreRender has run; Render calls OnPreRender itself when the page lifecycle
        /// did not.
        /// </summary>
        bool
            _wasPreRender;
        /// <summary>
        /// Written only through StartEditPanel; it decides which buttons start visible and whether
        /// activeEditPanelId is sent to the client.
        /// </summary>
        private EditPanel
            _StartEditPanel;

        /// <summary>
        /// Passed to the template resolver; it is set only by CreateChilds.
        /// </summary>
        internal DesignerWithMapPath 
            _designer;
        #endregion

        #region Public Variables
        /// <summary>
        /// Backing field for _rm, created on first read.
        /// </summary>
        internal HTMLEditorLocalizationReader
            __rm;
        #endregion

        #region Render Methods
        /// <summary>
        /// Created on first access, so callers never see null.
        /// </summary>
        Collection<Control> AdditionalControls
        {
            get
            {
                if (_additionalControls == null)
                    _additionalControls = new System.Collections.ObjectModel.Collection<Control>();
                return _additionalControls;
            }
        }
        #endregion
        #region Events

        /// <summary>
        /// Occurs after popups are created
        /// </summary>
        [Bindable(true)]
        [Category("Server Events")]
        public event EventHandler<PopupsAddedEventArgs> PopupsAdded;

        #endregion

        #region Constructors
        /// <summary>
        /// ScriptControlBase
        /// </summary>
        public Toolbar()
            : base(false, HtmlTextWriterTag.Div)
        {
            EnableViewState = false;
        }
        #endregion

        /// <summary>
        /// Created lazily with no page in design mode. recurSeek and divePopup hand this same
        /// reader to every button and popup, so all of them localize through one instance.
        /// </summary>
        internal HTMLEditorLocalizationReader _rm
        {
            get
            {
                if (__rm == null)
                {
                    __rm = new HTMLEditorLocalizationReader((this.IsDesign ? null : this.Page));
                }
                return __rm;
            }
            set { __rm = value; }
        }


        /// <summary>
        /// The toolbar names its buttons; other IDs (a popup holder's) are looked for around it.
        /// </summary>
        public override Control FindControl(string id)
        {
            // The toolbar's own children are searched first and then its naming container, so
            // PopupHolderID can name a sibling control; the result is null when neither has the
            // ID.
            Control control = base.FindControl(id);
            if (control == null && NamingContainer != null)
                control = NamingContainer.FindControl(id);
            return control;
        }

        #region Properties
        /// <summary>
        /// Has no effect in this control. Use it for the other web controls inside a Form tag
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool EnableViewState
        {
            get { return false; }
        }

        /// <summary>
        /// Lazily creates a private holder on first read; CreateChildControls assigns an external
        /// holder through the setter.
        /// </summary>
        [Description("Popups holder")]
        protected virtual PopupHolder PopupHolder
        {
            get
            {
                if (_popupHolder == null)
                    _popupHolder = new PopupHolder();
                return _popupHolder;
            }
            set { _popupHolder = value; }
        }

        /// <summary>
        /// External Popus Holder ID
        /// </summary>
        [Category("Behavior")]
        [DefaultValue("")]
        [IDReferenceProperty(typeof(PopupHolder)), NotifyParentProperty(true)]
        [Description("External Popups Holder ID")]
        public virtual string PopupHolderID
        {
            // Empty by default. A non-empty value makes OnLoad create child controls early, so the
            // external holder lookup happens during Load.
            get { return (string)(ViewState["PopupHolderID"] ?? ""); }
            set { ViewState["PopupHolderID"] = value; }
        }

        /// <summary>
        /// File name of the template with the predefined buttons
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Description("File name of the template with the predefined buttons")]
        public virtual string ButtonsTemplate
        {
            get { return (string)(ViewState["ButtonsTemplate"] ?? ""); }
            set { ViewState["ButtonsTemplate"] = value; }
        }

        /// <summary>
        /// Url of the default templates folder
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("~/App_Obout/HTMLEditor/XML/")]
        [NotifyParentProperty(true)]
        [Description("Url of the default templates folder")]
        public virtual string TemplatesFolder
        {
            // Folder in which the template resolver looks for ButtonsTemplate.
            get { return (string)(ViewState["TemplatesFolder"] ?? "~/App_Obout/HTMLEditor/XML/"); }
            set { ViewState["TemplatesFolder"] = value; }
        }

        /// <summary>
        /// Preserve buttons' space when invisible
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        [Description("Preserve buttons' space when invisible")]
        public virtual bool PreservePlace
        {
            get { return (bool)(ViewState["PreservePlace"] ?? false); }
            set { ViewState["PreservePlace"] = value; }
        }

        [Category("Appearance")]
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        [Description("Ignore vertical separators")]
        public virtual bool IgnoreVerticalSeparators
        {
            get { return (bool)(ViewState["IgnoreVerticalSeparators"] ?? false); }
            set { ViewState["IgnoreVerticalSeparators"] = value; }
        }

        /// <summary>
        /// Ignores defualt Tab key navigation
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        [Description("Ignore default Tab key navigation")]
        public virtual bool IgnoreTab
        {
            get { return (bool)(ViewState["IgnoreTab"] ?? false); }
            set { ViewState["IgnoreTab"] = value; }
        }

        /// <summary>
        /// File name of the style file for the control
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Description("CSS file for the toolbar")]
        public virtual string StyleFile
        {
            get { return (string)(ViewState["StyleFile"] ?? ""); }
            // The URL is resolved when assigned, so the getter returns the resolved form.
            set { ViewState["StyleFile"] = LocalResolveUrl(value); }
        }

        /// <summary>
        /// URL's of additional CSS files
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Description("Semicolon separated URL's of additioanal CSS files that should be added to the EditPanel control")]
        public virtual string AdditionalCSS
        {
            get { return (string)(ViewState["AdditionalCSS"] ?? ""); }
            set { ViewState["AdditionalCSS"] = value; }
        }
                

        /// <summary>
        /// Joins the button's AdditionalCSS with those of every nested group member, depth-first
        /// and separated by ';'. Unlike the collection overload, it neither splits nor URL-resolves
        /// the entries.
        /// </summary>
        string getAdditionalButtonsCSS(CommonButton button)
        {
            string result = "";
            result = button.AdditionalCSS;
            if (typeof(ButtonsGroup).IsInstanceOfType(button))
            {
                ButtonsGroup bg = button as ButtonsGroup;
                bg.EnsureChildControls();
                for (int i = 0; i < bg.Buttons.Count; i++)
                {
                    if (result.Length > 0)
                        result += ";";
                    result += getAdditionalButtonsCSS(bg.Buttons[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Each button's AdditionalCSS is split on ';', empty entries are dropped, and each
        /// remaining entry is resolved with LocalResolveUrl. Group members are then appended
        /// recursively. For example, "a.css;;~/b.css" becomes "a.css;" followed by the resolved
        /// b.css URL.
        /// </summary>
        string getAdditionalButtonsCSS(Collection<CommonButton> buttons)
        {
            string result = "";
            ButtonsGroup _bg;
            string _ss;
            foreach (CommonButton btn in buttons)
            {
                string[] buttonCss=btn.AdditionalCSS.Split(';');
                foreach (string style in buttonCss)
                {
                    if (style.Length > 0)
                    {
                        if (result.Length > 0)
                            result += ";";
                        result += LocalResolveUrl(style);
                    }
                }
                if (typeof(ButtonsGroup).IsInstanceOfType(btn))
                {
                    _bg = btn as ButtonsGroup;
                    _bg.EnsureChildControls();
                    _ss = getAdditionalButtonsCSS(_bg.Buttons);
                    if (_ss.Length > 0)
                    {
                        if (result.Length > 0)
                            result += ";";
                        result += _ss;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Predefined buttons' CSS first, then added buttons'; a ';' goes between the two parts
        /// only when both are non-empty.
        /// </summary>
        internal string AdditionalButtonsCSS
        {
            get
            {
                string result = getAdditionalButtonsCSS(PredefinedButtons);
                string r2 = getAdditionalButtonsCSS(AddButtons);
                if (r2.Length > 0)
                {
                    if (result.Length > 0)
                        result += ";";
                    result += r2;
                }
                return result;
            }
        }
        /// <summary>
        /// Write-only; read through _StartEditPanel in processButtonOnPreRender and
        /// DescribeComponent.
        /// </summary>
        internal EditPanel StartEditPanel
        {
            set { _StartEditPanel = value; }
        }

        /// <summary>
        /// To add additional buttons to the toolbar.
        /// </summary>
        [TypeConverter(typeof(ButtonsCollectionTypeConverter))]
        [Description("Toolbar's buttons added by user")]
        [Editor(typeof(ButtonCollectionEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public virtual Collection<ToolbarButton.CommonButton> AddButtons
        {
            // Filled from inner markup (ParseChildren(true) with an InnerProperty) or the designer
            // editor, and created on first read if nothing was set.
            get
            {
                if (_addButtons == null)
                    _addButtons = new System.Collections.ObjectModel.Collection<ToolbarButton.CommonButton>();
                return _addButtons;
            }
            internal set { _addButtons = value; }
        }

        /// <summary>
        /// Predefined buttons
        /// </summary>
        protected virtual Collection<ToolbarButton.CommonButton> PredefinedButtons
        {
            // Empty unless CreateChildControls has loaded a ButtonsTemplate.
            get
            {
                if (this._predefinedButtons == null)
                    this._predefinedButtons = new System.Collections.ObjectModel.Collection<ToolbarButton.CommonButton>();
                return this._predefinedButtons;
            }
            private set { this._predefinedButtons = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public int TotalButtonsCount
        {
            // Counts top-level entries only; buttons nested inside groups are not included.
            get { return AddButtons.Count + PredefinedButtons.Count; }
        }
        #endregion
        #region Additional public methods
        /// <summary>
        /// Strips the toolbar's ClientID plus one separator character from the button's ClientID.
        /// With ClientID "tb", "tb_bold" gives "bold". This assumes the button's ClientID begins
        /// with the toolbar's. Group members follow, separated by ';'.
        /// </summary>
        string getButtonsIds(CommonButton button)
        {
            string result = "";
            result = button.ClientID.Substring(ClientID.Length + 1);
            if (typeof(ButtonsGroup).IsInstanceOfType(button))
            {
                ButtonsGroup bg = button as ButtonsGroup;
                bg.EnsureChildControls();
                for (int i = 0; i < bg.Buttons.Count; i++)
                {
                    if (result.Length > 0)
                        result += ";";
                    result += getButtonsIds(bg.Buttons[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Depth-first search that appends matches to result. Groups are descended rather than
        /// returned, except ForeColorGroup and BackColorGroup: when one of them matches type it is
        /// returned itself and its children are skipped. A color group that does not match is still
        /// searched inside.
        /// </summary>
        void getButtonsCollection(Collection<CommonButton> result, Collection<CommonButton> source, Type type)
        {
            for (int i = 0; i < source.Count; i++)
            {
                CommonButton btn = source[i];

                if (typeof(ButtonsGroup).IsInstanceOfType(btn))
                {
                    if (typeof(ForeColorGroup).IsInstanceOfType(btn) || typeof(BackColorGroup).IsInstanceOfType(btn))
                        if (type.IsInstanceOfType(btn))
                        {
                            result.Add(btn);
                            continue;
                        }
                    ButtonsGroup bg = btn as ButtonsGroup;
                    bg.EnsureChildControls();
                    getButtonsCollection(result, bg.Buttons, type);
                }
                else
                    if (type.IsInstanceOfType(btn))
                    result.Add(btn);
            }
        }
        /// <summary>
        /// Finds buttons by their common type (i.e. by all members of class OpenCommandButton)
        /// </summary>
        /// <param name="type">Button type to search</param>
        public virtual Collection<CommonButton> GetButtonsByType(Type type)
        {
            // Ensures child controls so that template-loaded predefined buttons exist before the
            // search.
            EnsureChildControls();
            Collection<CommonButton> result = new Collection<CommonButton>();
            getButtonsCollection(result, PredefinedButtons, type);
            getButtonsCollection(result, AddButtons, type);
            return result;
        }
        /// <summary>
        /// Skips EnsureChildControls so it can be used while children are being built;
        /// LookForAddButtons false limits the search to predefined buttons.
        /// </summary>
        internal Collection<CommonButton> GetButtonsByType(Type type, bool LookForAddButtons)
        {
            Collection<CommonButton> result = new Collection<CommonButton>();
            getButtonsCollection(result, PredefinedButtons, type);
            if (LookForAddButtons)
                getButtonsCollection(result, AddButtons, type);
            return result;
        }

        #endregion
        #region Render

        /// <summary>
        /// Registers the style file once it is set. With an external popup holder, children are
        /// built during Load so that popups reach that holder at this stage.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (StyleFile != string.Empty)
                ScriptObjectBuilder.RegisterCss(this, StyleFile);
            if (PopupHolderID.Length > 0)
                EnsureChildControls();
        }

        /// <summary>
        /// Shares the toolbar's reader with the popup, records it for PopupsAdded, builds its
        /// children against the page, then does the same depth-first for each inner popup.
        /// </summary>
        void divePopup(Popups.Popup popup)
        {
            popup._rm = _rm;
            AdditionalControls.Add(popup);
            popup.EnsureChildControls(Page);
            foreach (Popups.Popup item in popup.InnerPopups)
                divePopup(item);
        }
        /// <summary>
        /// Only assigns the reader. It does not call EnsureChildControls, so it reaches only group
        /// members that already exist.
        /// </summary>
        void recurSeek(CommonButton button)
        {
            button._rm = _rm;

            //register child buttons within a regular button
            if (typeof(ButtonsGroup).IsInstanceOfType(button))
            {
                ButtonsGroup bg = button as ButtonsGroup;
                for (int j = 0; j < bg.Buttons.Count; j++)
                {
                    recurSeek(bg.Buttons[j]);
                }
            }
        }
        /// <summary>
        /// Propagates IgnoreTab to every button. Groups build their children and are descended. A
        /// leaf button outside design mode contributes the popup it opens, if it is an
        /// OpenPopupButton or a DesignModePopupItem with a related popup.
        /// </summary>
        void recurSeekAdditionalControls(CommonButton button)
        {
            button.IgnoreTab = IgnoreTab;
            if (typeof(ButtonsGroup).IsInstanceOfType(button))
            {
                ButtonsGroup bg = button as ButtonsGroup;
                bg.EnsureChildControls();
                for (int j = 0; j < bg.Buttons.Count; j++)
                {
                    recurSeekAdditionalControls(bg.Buttons[j]);
                }
            }
            else
                if (!IsDesign)
                {
                    Popups.Popup popup = null;
                    if (typeof(ToolbarButton.OpenPopupButton).IsInstanceOfType(button))
                        popup = (button as ToolbarButton.OpenPopupButton).RelatedPopup;
                    if (typeof(ContextMenu.DesignModePopupItem).IsInstanceOfType(button))
                        popup = (button as ContextMenu.DesignModePopupItem).RelatedPopup;
                    if (popup != null)
                        divePopup(popup);
                }
        }
        /// <summary>
        /// The type comparison is exact, so only VerticalSeparator itself is dropped when
        /// IgnoreVerticalSeparators is set; derived types are kept. The reader is assigned before
        /// the button joins Controls, and popups are gathered after.
        /// </summary>
        void processButton(CommonButton button)
        {
            if (button.GetType() != typeof(ToolbarButton.VerticalSeparator) || !IgnoreVerticalSeparators)
            {
                recurSeek(button);
                Controls.Add(button);
                recurSeekAdditionalControls(button);
            }
        }
        /// <summary>
        /// Outside design mode a button starts hidden unless the start panel has AutoFocus and the
        /// button's ActiveModes contains the panel's ActiveMode, or the button lists exactly three
        /// modes. For example, a panel in mode M with AutoFocus shows a button listing [M] and
        /// hides one listing only another mode. Errors while reading ActiveModes are swallowed.
        /// </summary>
        void processButtonOnPreRender(CommonButton button)
        {
            if (button.GetType() != typeof(ToolbarButton.VerticalSeparator) || !IgnoreVerticalSeparators)
            {

                button.PreservePlace = PreservePlace;
                bool hide = !IsDesign;
                if (_StartEditPanel != null)
                {
                    ActiveModeType am = _StartEditPanel.ActiveMode;

                    if (_StartEditPanel.AutoFocus)
                    {
                        for (int i = 0; i < button.ActiveModes.Count; i++)
                        {
                            if (button.ActiveModes[i] == am)
                            {
                                hide = false;
                                break;
                            }
                        }
                    }
                }
                try
                {
                    if (button.ActiveModes.Count == 3) hide = false;
                }
                catch { }
                // Hidden buttons get visibility:hidden when PreservePlace is set, otherwise
                // display:none, except DesignModeItem buttons. Visible buttons have both styles
                // removed, so a later render resets an earlier hide.
                if (hide)
                {
                    if (!PreservePlace)
                    {
                        if (!typeof(ContextMenu.DesignModeItem).IsInstanceOfType(button))
                            button.Style[HtmlTextWriterStyle.Display] = "none";
                    }
                    else
                        button.Style[HtmlTextWriterStyle.Visibility] = "hidden";
                }
                else
                {
                    button.Style.Remove(HtmlTextWriterStyle.Display);
                    button.Style.Remove(HtmlTextWriterStyle.Visibility);
                }
                if (typeof(ButtonsGroup).IsInstanceOfType(button))
                {
                    ButtonsGroup bg = button as ButtonsGroup;
                    bg.EnsureChildControls();
                    for (int j = 0; j < bg.Buttons.Count; j++)
                        processButtonOnPreRender(bg.Buttons[j]);
                }
                // A color button's ColorDiv and optional MethodButton descriptors are collected
                // even in design mode; the button's own descriptors are collected only outside it.
                if (typeof(FixedColorButton).IsInstanceOfType(button))
                {
                    FixedColorButton fcb = button as FixedColorButton;
                    fcb.EnsureChildControls();
                    _scriptDescriptors.AddRange(fcb.ColorDiv.GetSmallScriptDescriptors());
                    if (fcb.MethodButton != null)
                        _scriptDescriptors.AddRange(fcb.MethodButton.GetSmallScriptDescriptors());
                }
                if (!IsDesign)
                    _scriptDescriptors.AddRange(button.GetSmallScriptDescriptors());
            }
        }
        /// <summary>
        /// Outside design mode this sets text direction from the current UI culture, then resolves
        /// the popup holder. When an external holder is found, popups already in the private holder
        /// are imported before the switch. The holder is added under the toolbar only when it has
        /// no parent and no PopupsAdded handler is attached.
        /// </summary>
        protected override void CreateChildControls()
        {
            if (!IsDesign)
            {
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
                    Style[HtmlTextWriterStyle.Direction] = "rtl";
                else
                    Style[HtmlTextWriterStyle.Direction] = "ltr";
            }
            PopupHolder popHolder;
            if (!IsDesign)
            {
                if (PopupHolderID.Length > 0)
                {
                    popHolder = FindControl(PopupHolderID) as PopupHolder;
                    if (popHolder != null)
                    {
                        if (_popupHolder != null)
                            popHolder.import(PopupHolder);
                        PopupHolder = popHolder;
                    }
                }
                if (PopupHolder.Parent == null && PopupsAdded == null)
                    this.Controls.Add(PopupHolder);
            }
            // Zero-size float-clearing div placed before the buttons; a matching one follows them.
            HtmlGenericControl hgc = new HtmlGenericControl("div");
            hgc.Style["clear"] = "both";
            hgc.Style["width"] = "0px";
            hgc.Style["height"] = "0px";
            hgc.Style["font-size"] = "0px";
            hgc.Style["float"] = "none";
            hgc.Style["margin"] = "0px";
            hgc.Style["padding"] = "0px";
            hgc.Style["border-width"] = "0px";
            this.Controls.Add(hgc);

            if (!string.IsNullOrEmpty(ButtonsTemplate))
            {
                // Loads the button collection from the named template under TemplatesFolder,
                // replacing any predefined buttons.
                PredefinedButtons=
                    Utility.TemplateResolver<Collection<CommonButton>>(
                    ButtonsTemplate, IsDesign, _designer,
                    "Obout.Ajax.UI.HTMLEditor.ToolbarButton",
                    new System.Collections.ObjectModel.Collection<ToolbarButton.CommonButton>(),
                    TemplatesFolder, "button", new string[][] { new string[] { "commonbutton", "button" } });
            }
            // Predefined buttons go before added ones, which sets both their render order and
            // their popup order.
            for (int i = 0; i < PredefinedButtons.Count; i++)
            {
                processButton(PredefinedButtons[i]);
            }
            for (int i = 0; i < AddButtons.Count; i++)
            {
                processButton(AddButtons[i]);
            }
            // Only Popup instances from AdditionalControls are passed on, so handlers see the full
            // popup set at once.
            if (!IsDesign)
            {
                System.Collections.ObjectModel.Collection<Popups.Popup>
                    pops = new System.Collections.ObjectModel.Collection<Popups.Popup>();
                foreach (Control item in AdditionalControls)
                    if (typeof(Popups.Popup).IsInstanceOfType(item))
                        pops.Add(item as Popups.Popup);
                OnPopupsAdded(this, new PopupsAddedEventArgs(pops));

            }
            // Closing float-clearing div, identical to the first.
            hgc = new HtmlGenericControl("div");
            hgc.Style["clear"] = "both";
            hgc.Style["width"] = "0px";
            hgc.Style["height"] = "0px";
            hgc.Style["font-size"] = "0px";
            hgc.Style["float"] = "none";
            hgc.Style["margin"] = "0px";
            hgc.Style["padding"] = "0px";
            hgc.Style["border-width"] = "0px";
            this.Controls.Add(hgc);
        }

        /// <summary>
        /// A handler can set Cancel to stop the default move of the popups into PopupHolder.
        /// </summary>
        protected virtual void OnPopupsAdded(object sender, PopupsAddedEventArgs e)
        {
            if (PopupsAdded != null)
                PopupsAdded(sender, e);
            if (!e.Cancel)
                e.AddToPopupHolder(PopupHolder, this);
        }

        /// <summary>
        /// Created in Render and read by DescribeComponent; before Render runs the field is null.
        /// </summary>
        List<Popups.DemandScriptDescriptor> _scriptDescriptors;
        /// <summary>
        /// Exceptions from the base pre-render are swallowed, and the flag is set either way.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            try
            {
                base.OnPreRender(e);
            }
            catch { }
            _wasPreRender = true;
        }
        /// <summary>
        /// The descriptor list is rebuilt on each render, so repeated renders do not accumulate
        /// entries. Visibility and descriptors are settled before base.Render writes the children.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            _scriptDescriptors = new List<Popups.DemandScriptDescriptor>();
            if (!_wasPreRender)
            {
                OnPreRender(new EventArgs());
            }
            for (int i = 0; i < PredefinedButtons.Count; i++)
            {
                processButtonOnPreRender(PredefinedButtons[i]);
            }
            for (int i = 0; i < AddButtons.Count; i++)
            {
                processButtonOnPreRender(AddButtons[i]);
            }
            base.Render(output);
        }

        /// <summary>
        /// Calls CreateChilds on each CommonButton found without looking inside it, and recurses
        /// into every other control.
        /// </summary>
        void inspectForButton(ControlCollection controls, DesignerWithMapPath designer)
        {
            for (int i = 0; i < controls.Count; i++)
            {
                CommonButton ctrl = controls[i] as CommonButton;
                if (ctrl != null)
                {
                    ctrl.CreateChilds(designer);
                }
                else
                    inspectForButton(controls[i].Controls, designer);
            }
        }

        /// <summary>
        /// Designer rebuild: predefined buttons and all children are cleared and recreated with the
        /// given designer. Without a ButtonsTemplate, PredefinedButtons stays empty afterwards.
        /// </summary>
        internal void CreateChilds(DesignerWithMapPath designer)
        {
            _designer = designer;
            PredefinedButtons.Clear();
            this.Controls.Clear();
            CreateChildControls();
            inspectForButton(Controls, designer);

        }
        #endregion

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            // activeEditPanelId is sent only when the start panel has displayHtmlMarkup set.
            if (_StartEditPanel != null)
                if (_StartEditPanel.displayHtmlMarkup)
                    descriptor.AddProperty("activeEditPanelId", _StartEditPanel.ClientID);
            string oldType = "";
            string _js = "";
            string _js1 = "";
            string _type2;
            string _iid;
            // Each descriptor type "Ns.Btn" splits into namespace "Ns" and name "Btn". A ["Ns"]
            // marker is emitted whenever the namespace differs from the previous item's, so
            // adjacent items share one marker. A dotless type gives an empty namespace, which
            // produces no marker at the start because oldType starts empty.
            foreach (Popups.DemandScriptDescriptor item in _scriptDescriptors)
            {
                _type2 = item.Type.LastIndexOf(".") > 0 ? item.Type.Substring(0, item.Type.LastIndexOf(".")) : "";
                _iid = item.Type.LastIndexOf(".") > 0 ? item.Type.Substring(item.Type.LastIndexOf(".") + 1) : item.Type;
                if (oldType != _type2)
                {
                    oldType = _type2;
                    _js = "[\"" + oldType + "\"]";
                    if (_js1.Length > 0) _js1 += ",";
                    _js1 += _js;
                }
                // Strips a leading "$create(", a trailing ");" and a trailing ", $get(...)", then
                // keeps the text from the first ", " onward, space included. If no ", " is found,
                // the whole string is kept, since IndexOf gives -1 and Substring(0) follows.
                _js = item.GetScript();
                _js = Regex.Replace(_js, @"^\$create\(", "", RegexOptions.IgnoreCase);
                _js = Regex.Replace(_js, @"\);$", "", RegexOptions.IgnoreCase);
                _js = Regex.Replace(_js, @", \$get\([^\s]+\)$", "", RegexOptions.IgnoreCase);
                _js = _js.Substring(_js.IndexOf(", ") + 1);
                // Removes the leading ClientID and then everything up to the first "_". With
                // ClientID "tb", "tb_bold" becomes "bold"; an ID with no "_" is kept whole.
                _type2 = item.ElementID;
                _type2 = Regex.Replace(_type2, @"^" + ClientID, "", RegexOptions.IgnoreCase);
                _type2 = _type2.Substring(_type2.IndexOf("_") + 1);
                _js = "[\"" + _iid + "\"," + _js + ",\"" + _type2 + "\"]";
                if (_js1.Length > 0) _js1 += ",";
                _js1 += _js;
            }
            // The result is one array whose entries are namespace markers ["Ns"] and button
            // triples ["Btn", arguments, "bold"].
            descriptor.AddProperty("bbb",
                "[" + _js1 + "]");
        }
    }
    #endregion

}
