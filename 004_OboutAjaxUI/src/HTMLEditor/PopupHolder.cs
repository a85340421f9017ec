/*
 * Holds editor popups in two collections, preloaded and loaded on demand, places them in its
 * control tree at PreRender, and describes them to the client script as an array of object
 * literals. When a request names this holder's ClientID in "__OAT_POPUPHOLDER_CLIENTID", OnInit,
 * OnLoad and OnPreRender each try three handlers in turn: on-the-fly content, an asynchronous
 * popup load and a form action. The first handler that returns a non-null string has that string
 * written as the whole response, and the response is ended. Handlers find the popup by
 * assembly-qualified type name, or build one through its parameterless constructor, and render it
 * inside a separate ContainerPage whose output is captured in a StringBuilder. OnInit also serves
 * image thumbnails scaled to fit 100 by 100 pixels.
 */
namespace Obout.Ajax.UI.HTMLEditor {
    using Obout.Ajax.UI.HTMLEditor.Popups;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Web;
    using System.Web.Script.Serialization;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    /// <summary>
    /// The script resource named here is the client class that receives every property marked
    /// ExtenderControlProperty below. ParseChildren(true) maps inner markup to properties such as
    /// Preload and Demand rather than to child controls.
    /// </summary>
    [ToolboxData("<{0}:PopupHolder runat=\"server\"></{0}:PopupHolder>")]
    [RequiredScript(typeof(HTMLEditor))]
    [RequiredScript(typeof(Obout.Ajax.UI.HTMLEditor.Popups.Popup))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.PopupHolder",
    "Obout.Ajax.UI.HTMLEditor.Front.PopupHolder.js")]

    [ParseChildren(true)][PersistChildren(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [TypeConverter(typeof(OboutInnerPropertyConverter))]
    public class PopupHolder : ScriptControlBase {
        /// <summary>
        /// Backing field for _rm. It stays null until _rm is first read.
        /// </summary>
        private HTMLEditorLocalizationReader __rm;

        /// <summary>
        /// HtmlTextWriterTag.Div makes the holder render as a div. View state is switched off here,
        /// and the EnableViewState getter below returns false whatever is assigned.
        /// </summary>
        public PopupHolder() : base(false, HtmlTextWriterTag.Div) {
            this.EnableViewState = false;
        }
        /// <summary>
        /// This override and the three after it only add attributes that hide the inherited
        /// property from the designer and from IntelliSense. Get and set go straight to the base.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string SkinID {
            get {
                return base.SkinID;
            }
            set {
                base.SkinID = value;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override bool Enabled {
            get {
                return base.Enabled;
            }
            set {
                base.Enabled = value;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override bool EnableTheming {
            get {
                return base.EnableTheming;
            }
            set {
                base.EnableTheming = value;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override bool Visible {
            get {
                return base.Visible;
            }
            set {
                base.Visible = value;
            }
        }
        /// <summary>
        /// The reader is created on first read. At design time it gets null instead of the Page,
        /// because no real request page exists then. The setter lets another owner supply a shared
        /// reader.
        /// </summary>
        internal HTMLEditorLocalizationReader _rm {
            get {
                if (this.__rm == null) {
                    this.__rm = new HTMLEditorLocalizationReader((this.IsDesign) ? null : this.Page);
                }
                return this.__rm;
            }
            set {
                this.__rm = value;
            }
        }
        [DefaultValue(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool EnableViewState {
            // Because this returns false, the values that the properties below keep in ViewState
            // are not saved into the page's view state. They must come from markup or code on
            // every request.
            get {
                return false;
            }
        }

        [NotifyParentProperty(true), DefaultValue("~/App_Obout/HTMLEditor/XML/"), Category("Appearance"), Description("Url of the default templates folder")]
        public virtual string TemplatesFolder {
            get {
                // A null entry, meaning the property was never set, falls back to the same path
                // that the DefaultValue attribute advertises.
                return (string)this.ViewState["TemplatesFolder"] ??
                    "~/App_Obout/HTMLEditor/XML/";
            }
            set {
                this.ViewState["TemplatesFolder"] = value;
            }
        }

        [NotifyParentProperty(true), DefaultValue(""), Category("Behavior"), Description("File name of the template with the popups on demand")]
        public virtual string DemandTemplate {
            get {
                return (string)this.ViewState["DemandTemplate"] ?? "";
            }
            // Setting the template name replaces the whole Demand collection with the popups
            // resolved from the template. The lookup uses TemplatesFolder as it stands at that
            // moment, so TemplatesFolder must be assigned before this property or the default
            // folder is used. At design time only the name is stored.
            set {
                this.ViewState["DemandTemplate"] = value;
                if(!this.IsDesign) {
                    this.Demand = Utility.TemplateResolver<PopupCollection>(value, IsDesign, null
                        , "Obout.Ajax.UI.HTMLEditor.Popups", new PopupCollection(), TemplatesFolder, "popup", null
                    );
                }
            }
        }

        [DefaultValue(""), Category("Behavior"), NotifyParentProperty(true), Description("File name of the template with the preloaded popups")]
        public virtual string PreloadTemplate {
            get {
                return (string)this.ViewState["PreloadTemplate"] ?? "";
            }
            // Like DemandTemplate, this replaces Preload with the resolved collection, using the
            // current TemplatesFolder. Popups already in Preload are dropped by the assignment,
            // not merged.
            set {
                this.ViewState["PreloadTemplate"] = value;
                if(!this.IsDesign) {
                    this.Preload = Utility.TemplateResolver<PopupCollection>(value, IsDesign, null
                        , "Obout.Ajax.UI.HTMLEditor.Popups", new PopupCollection(), TemplatesFolder, "popup", null
                    );
                }
            }
        }
        /// <summary>
        /// Backing field for Demand. It is created empty on first read, or replaced by
        /// DemandTemplate.
        /// </summary>
        private PopupCollection _demand;

        [TypeConverter(typeof(PopupsCollectionTypeConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Editor(typeof(PopupCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [Description("Popups subscribed for load on demand.")]
        public virtual PopupCollection Demand {
            get {
                if(this._demand == null) {
                    this._demand = new PopupCollection();
                }
                return this._demand;
            }
            internal set {
                this._demand = value;
            }
        }

        /// <summary>
        /// Backing field for Preload. It is created empty on first read, or replaced by
        /// PreloadTemplate.
        /// </summary>
        private PopupCollection _preload;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(PopupsCollectionTypeConverter))]
        [Editor(typeof(PopupCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Description("Popups subscribed for preload.")]
        public virtual PopupCollection Preload {
            get {
                if(this._preload == null) {
                    this._preload = new PopupCollection();
                }
                return this._preload;
            }
            internal set {
                this._preload = value;
            }
        }

        [Category("Behavior"), NotifyParentProperty(true), DefaultValue(PopupHolderAddPolicy.Preload), Description("Default policy of popups adding.")]
        public virtual PopupHolderAddPolicy DefaultAddPolicy {
            get {
                // The policy used by AddPopup(Popup). It also decides which collection comes first
                // in the Popups client string.
                return (PopupHolderAddPolicy)(this.ViewState["DefaultAddPolicy"] ?? PopupHolderAddPolicy.Preload);
            }
            set {
                this.ViewState["DefaultAddPolicy"] = value;
            }
        }

        [ExtenderControlProperty, ClientPropertyName("popupsZIndex"), Category("Appearance"), NotifyParentProperty(true), DefaultValue(10000), Description("Z-index for all popups in Holder")]
        public virtual int PopupsZIndex {
            get {
                // Written as the CSS z-index of every preloaded popup, both in fillControls and in
                // AddPopup after PreRender, and also sent to the client.
                return (int)(this.ViewState["PopupsZIndex"] ?? 10000);
            }
            set {
                this.ViewState["PopupsZIndex"] = value;
            }
        }

        [Description("Whether to keep paternity (this holder) of popups on open."), ExtenderControlProperty, Category("Appearance"), DefaultValue(false), NotifyParentProperty(true), ClientPropertyName("keepPaternity")]
        public virtual bool KeepPaternity {
            get {
                return (bool)(this.ViewState["KeepPaternity"] ?? false);
            }
            set {
                this.ViewState["KeepPaternity"] = value;
            }
        }

        [Description("Whether to retain popup's position before its closing and restore it when you reopen the popup."), DefaultValue(true), Category("Appearance"), ExtenderControlProperty, NotifyParentProperty(true), ClientPropertyName("retainPopupPosition")]
        public virtual bool RetainPopupPosition {
            get {
                return (bool)(this.ViewState["RetainPopupPosition"] ?? true);
            }
            set {
                this.ViewState["RetainPopupPosition"] = value;
            }
        }

        [Category("Appearance"), Description("Whether the popups are draggable."), DefaultValue(true), NotifyParentProperty(true), ClientPropertyName("draggablePopups"), ExtenderControlProperty]
        public virtual bool DraggablePopups {
            get {
                return (bool)(this.ViewState["DraggablePopups"] ?? true);
            }
            set {
                this.ViewState["DraggablePopups"] = value;
            }
        }

        /// <summary>
        /// Unlike the other settings, this one lives in a plain field. When it is true, OnInit
        /// skips its handler pass. It also lets checkAjaxPopup build a fresh popup during OnLoad
        /// and OnPreRender, not only during OnInit.
        /// </summary>
        private bool _changingOnLoad = false;
        [NotifyParentProperty(true), Category("Appearance"), Description("Whether some control's properties could be changed in the Page's 'OnLoad' and 'OnInit' event handlers."), DefaultValue(false), ExtenderControlProperty, ClientPropertyName("changingOnLoad")]
        public virtual bool ChangingOnLoad {
            get {
                return this._changingOnLoad;
            }
            set {
                this._changingOnLoad = value;
            }
        }

        [DefaultValue(""), Category("Behavior"), ExtenderControlEvent, ClientPropertyName("popupStateChanged"), Description("Client-side function called on popup state changed")]
        public virtual string OnClientPopupStateChanged {
            get {
                // The name of a client-side function, passed to the client component as the
                // popupStateChanged event handler.
                return (string)(this.ViewState["OnClientPopupStateChanged"] ?? string.Empty);
            }
            set {
                this.ViewState["OnClientPopupStateChanged"] = value;
            }
        }

        //various hidden client-properties
        [ClientPropertyName("popups")]
        [ExtenderControlProperty, Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string Popups {
            // Merges both collections into one list. Preload comes first when DefaultAddPolicy is
            // Preload, otherwise Demand comes first. Popups with no Owner are skipped, and before
            // PreRender or AddPopup assigns owners that can be every popup.
            get {
                PopupCollection popups = new PopupCollection();
                if(this.DefaultAddPolicy == PopupHolderAddPolicy.Preload) {
                    foreach(Popup p in this.Preload) {
                        popups.Add(p);
                    }
                    foreach(Popup p in this.Demand) {
                        popups.Add(p);
                    }
                } else {
                    foreach(Popup p in this.Demand) {
                        popups.Add(p);
                    }
                    foreach(Popup p in this.Preload) {
                        popups.Add(p);
                    }
                }
                // The string starts as "[" so that comparing it with "[" tells whether a comma is
                // needed before the next entry. With two owned popups the result is
                // "[{...},{...}]", and with none it is "[]".
                string str = "[";
                foreach(Popup p in popups) {
                    if(p.Owner == null) {
                        continue;
                    }
                    if(str != "[") {
                        str += ",";
                    }
                    str += "{";
                    // Only the type name is escaped: quotes get a backslash and newlines are
                    // removed, so the name fits inside a single-quoted client literal.
                    str += "className: '" + p.GetType().AssemblyQualifiedName.Replace("'", "\\'").Replace("\"", "\\\"").Replace("\n", "") + "',";
                    str += "identity: '" + p.Identity + "',";
                    str += "clientID: '" + p.ClientID + "',";
                    str += "ownerClientID: '" + p.Owner.ClientID + "',";
                    // Only demand popups get a Substitute, so preloaded entries send an empty
                    // string here.
                    str += "substituteUniqueID: '" + (p.Substitute == null ? "" : p.Substitute.UniqueID) + "'";

                    str += "}";
                }
                return str + "]";
            }
        }
        /// <summary>
        /// Follows the ShouldSerialize pattern: Popups is emitted only while the base class reports
        /// IsRenderingScript.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializePopups() {
            return this.IsRenderingScript;
        }

        [ExtenderControlProperty, ClientPropertyName("scriptManagerId"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string ScriptManagerID {
            get {
                // Reads the ClientID of the page's ScriptManager through the base property, so the
                // client can find the manager.
                return this.ScriptManager.ClientID;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeScriptManagerID() {
            return this.IsRenderingScript;
        }


        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), ClientPropertyName("UICulture"), ExtenderControlProperty]
        public string UICulture {
            get {
                // Sends the name of the request thread's current UI culture. The handlers send
                // this value back as "__OAT_POPUPHOLDER_UICulture".
                return System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeUICulture() {
            return IsRenderingScript;
        }
        /// <summary>
        /// IDs collected through AddLateBindControlIDs and import. DescribeComponent joins them
        /// with semicolons for the client.
        /// </summary>
        Collection<string> lateBindControlIDs = new Collection<string>();

        [NotifyParentProperty(true), DefaultValue(""), Category("Appearance")]
        public virtual string ProgressImage {
            get {
                return (string)this.ViewState["ProgressImage"] ?? "";
            }
            set {
                // The value is resolved with LocalResolveUrl when it is set, so the getter returns
                // the resolved form and not the text originally assigned.
                this.ViewState["ProgressImage"] = this.LocalResolveUrl(value);
            }
        }
        /// <summary>
        /// Uses ProgressImage when it is set; otherwise falls back to the wait image embedded as a
        /// web resource in this assembly.
        /// </summary>
        protected string ProgressImageSrc {
            get {
                if(ProgressImage.Length > 0) {
                    return ProgressImage;
                }
                return this.Page.ClientScript.GetWebResourceUrl(
                    typeof(PopupHolder),
                    "Obout.Ajax.UI.HTMLEditor.Images.ed_wait.gif"
                );
            }
        }

        #region InnerPropertyEditor support
        /// <summary>
        /// Searches only the two popup collections by ID, Preload first, and returns the first
        /// match. The base lookup is never consulted, so any other child control, such as the
        /// wrapper divs or placeholders, gives null.
        /// </summary>
        public override Control FindControl(string id) {
            Popup result = null;
            foreach(Popup p in Preload) {
                if(p.ID == id) {
                    result = p;
                    break;
                }
            }
            if(result == null) {
                foreach(Popup p in Demand) {
                    if(p.ID == id) {
                        result = p;
                        break;
                    }
                }
            }
            return result;
        }
        #endregion
        #region InnerPropertyEditor support
        /// <summary>
        /// Appends without checking for duplicates, so the same ID added twice appears twice in the
        /// list sent to the client.
        /// </summary>
        internal void AddLateBindControlIDs(string id) {
            this.lateBindControlIDs.Add(id);
        }
        /// <summary>
        /// Copies another holder's popups and late-bind IDs into this one without checking for
        /// duplicates. The source holder keeps its own entries, so the same popup objects end up
        /// referenced from both holders. A null holder is ignored.
        /// </summary>
        internal void import(PopupHolder holder) {
            if(holder != null) {
                if(holder.Preload.Count > 0) {
                    foreach(Popup p in holder.Preload) {
                        Preload.Add(p);
                    }
                }
                if(holder.Demand.Count > 0) {
                    foreach(Popup p in holder.Demand) {
                        Demand.Add(p);
                    }
                }
                if(holder.lateBindControlIDs.Count > 0) {
                    foreach(string s in holder.lateBindControlIDs) {
                        lateBindControlIDs.Add(s);
                    }
                }
            }
        }
        #endregion
        #region other methods
        /// <summary>
        /// Returns an existing matching popup when one is found by Find, and only adds the given
        /// one when neither collection matches. For example, AddPopup(p, Demand) when Preload
        /// already holds a match returns the Preload entry and adds nothing. After PreRender, the
        /// returned popup is also given its wrapper immediately, because fillControls has already
        /// run.
        /// </summary>
        internal Popup AddPopup(Popup popup, PopupHolderAddPolicy addPolicy) {
            Popup result = null;
            PopupHolderAddPolicy policy = PopupHolderAddPolicy.Preload;
            // There are three cases. If a Preload add is requested and Preload has no match,
            // Demand is checked. Otherwise, if Demand has no match, Preload is checked. Otherwise
            // the Demand match wins, even when Preload also holds one.
            if(addPolicy == PopupHolderAddPolicy.Preload && Preload.Find(popup) == null) {
                result = Demand.Find(popup);
                if(result != null) {
                    policy = PopupHolderAddPolicy.Demand;
                }
            } else if(Demand.Find(popup) == null) {
                result = Preload.Find(popup);
                if(result != null) {
                    policy = PopupHolderAddPolicy.Preload;
                }
            } else {
                result = Demand.Find(popup);
                policy = PopupHolderAddPolicy.Demand;
            }
            // Add returns the new index, which is used to read the stored entry back, so result is
            // the element held by the collection.
            if(result == null) {
                if(addPolicy == PopupHolderAddPolicy.Demand) {
                    result = this.Demand[this.Demand.Add(popup)];
                    policy = PopupHolderAddPolicy.Demand;
                } else {
                    result = this.Preload[this.Preload.Add(popup)];
                    policy = PopupHolderAddPolicy.Preload;
                }
            }
            // Before PreRender, fillControls wraps every popup itself, so only late additions with
            // no Owner are wrapped here. The wrapping mirrors fillControls: an UpdatePanel
            // placeholder for demand popups, and a z-indexed div for preloaded ones.
            if(this.wasPreRender && result.Owner == null) {
                if(policy == PopupHolderAddPolicy.Demand) {
                    UpdatePanel substituteControl = new UpdatePanel();
                    substituteControl.UpdateMode = UpdatePanelUpdateMode.Conditional;
                    Label substituteContent = new Label();
                    substituteControl.ContentTemplateContainer.Controls.Add(substituteContent);
                    result.Owner = substituteControl;
                    result.Substitute = substituteContent;
                    this.Controls.Add(substituteControl);
                    substituteContent.ID = "";
                } else {
                    HtmlGenericControl div = new HtmlGenericControl("div");
                    div.Controls.Add(result);
                    result.Owner = div;
                    result.Style[HtmlTextWriterStyle.ZIndex] = this.PopupsZIndex.ToString();;
                    this.Controls.Add(div);
                }
            }
            return result;
        }
        /// <summary>
        /// Uses DefaultAddPolicy, which is Preload unless it has been changed.
        /// </summary>
        internal Popup AddPopup(Popup popup) {
            return this.AddPopup(popup, this.DefaultAddPolicy);
        }
        #endregion
        #region popups' methods
        /// <summary>
        /// Handles a request whose query string names a popup type in
        /// "__OAT_POPUPHOLDER_FORMACTION". It returns that popup's GetResult text, or null when the
        /// key is absent so that the caller tries nothing else. The popup is taken from Preload and
        /// then Demand by exact assembly-qualified name. If none matches, a new instance is built
        /// when the type implements IFormAction and has a parameterless constructor.
        /// </summary>
        string checkFormAction(bool init) {
            string result = null;
            string name = this.Context.Request.QueryString["__OAT_POPUPHOLDER_FORMACTION"];
            if(name != null && name.Length > 0) {
                string uiCulture = this.Context.Request.QueryString["__OAT_POPUPHOLDER_UICulture"];
                IFormAction ifa = null;
                foreach(Popup p in Preload) {
                    if(p.GetType().AssemblyQualifiedName == name) {
                        ifa = p as IFormAction;
                        break;
                    }
                }
                if(ifa == null) {
                    foreach(Popup p in Demand) {
                        if(p.GetType().AssemblyQualifiedName == name) {
                            ifa = p as IFormAction;
                            break;
                        }
                    }
                }
                // The type lookup ignores case because of the third argument. A type that cannot
                // be resolved, that does not implement IFormAction, or that has no parameterless
                // constructor gives null.
                if(ifa == null) {
                    Type type = Type.GetType(name, false, true);
                    if(type == null || !typeof(IFormAction).IsAssignableFrom(type)) {
                        return null;
                    }
                    ConstructorInfo ci = type.GetConstructor(new Type[] { });
                    if(ci == null) {
                        return null;
                    }
                    ifa = ci.Invoke(null) as IFormAction;
                }
                if(ifa == null) {
                    return null;
                }
                // The page culture is set before initRm receives the page, so the popup's
                // localization sees the requested culture.
                if(!string.IsNullOrEmpty(uiCulture)) {
                    this.Page.UICulture = uiCulture;
                }
                try {
                    if(this.Page != null) {
                        (ifa as Popup).initRm(this.Page);
                    }
                    result = ifa.GetResult(this.Page);
                } catch(Exception ex) {
                    result = ex.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Renders a popup's on-the-fly content as a complete HTML document for an iframe. The
        /// body's onload calls parent.iframeLoaded, or parent.previewIframeLoaded in preview mode.
        /// Lookup runs from most to least specific: type and identity in Preload, then in Demand,
        /// then type alone in Preload and Demand, and finally reflection on a type implementing
        /// IContentOnFly. It returns null when the query key is absent or nothing suitable is
        /// found.
        /// </summary>
        string checkOnFlyPopup(bool init) {
            string result = null;
            string onFly = this.Context.Request.QueryString["__OAT_POPUPHOLDER_ONFLY"];
            if(onFly != null && onFly.Length > 0) {
                string preview = this.Context.Request.QueryString["PREVIEW"];
                string uiCulture = this.Context.Request.QueryString["__OAT_POPUPHOLDER_UICulture"];
                // Identity is read from the whole request, not only the query string. A missing
                // value becomes "", so it matches popups whose Identity is empty.
                string identity = this.Context.Request["__OAT_POPUPHOLDER_LPDD"];
                if(string.IsNullOrEmpty(identity)) {
                    identity = "";
                }
                // Preview mode depends only on the presence of "PREVIEW", even when it is empty.
                // One trailing slash is trimmed when the value is longer than one character:
                // "a/b/" becomes "a/b", while "/" stays "/".
                bool isPreview = preview != null;
                if(preview != null && preview.Length > 1 && preview.Substring(preview.Length - 1) == "/") {
                    preview = preview.Substring(0, preview.Length - 1);
                }
                IContentOnFly popup = null;
                foreach(Popup p in Preload) {
                    if(p.GetType().AssemblyQualifiedName == onFly && p.Identity == identity) {
                        popup = p as IContentOnFly;
                        break;
                    }
                }
                if(popup == null) {
                    foreach(Popup p in Demand) {
                        if(p.GetType().AssemblyQualifiedName == onFly && p.Identity == identity) {
                            popup = p as IContentOnFly;
                            break;
                        }
                    }
                }
                if(popup == null) {
                    foreach(Popup p in Preload) {
                        if(p.GetType().AssemblyQualifiedName == onFly) {
                            popup = p as IContentOnFly;
                            break;
                        }
                    }
                    if(popup == null) {
                        foreach(Popup p in Demand) {
                            if(p.GetType().AssemblyQualifiedName == onFly) {
                                popup = p as IContentOnFly;
                                break;
                            }
                        }
                    }
                }
                if(popup == null) {
                    Type type = Type.GetType(onFly, false, true);
                    if(type == null || !typeof(IContentOnFly).IsAssignableFrom(type)) {
                        return null;
                    }
                    ConstructorInfo ci = type.GetConstructor(new Type[] { });
                    if(ci == null) {
                        return null;
                    }
                    popup = ci.Invoke(null) as IContentOnFly;
                }
                if(popup == null) {
                    return null;
                }
                GalleryManager manager = null;
                // An optional outer popup, found the same way but cast to GalleryManager. When a
                // manager name is given but cannot be resolved or built, the whole handler returns
                // null rather than rendering without the manager.
                string managerName = this.Context.Request["__OAT_POPUPHOLDER_OUTERPOPUP"];
                string managerIdentity = this.Context.Request["__OAT_POPUPHOLDER_OUTERPOPUPIDENTITY"];
                if(!string.IsNullOrEmpty(managerName)) {
                    foreach(Popup p in Preload) {
                        if(p.GetType().AssemblyQualifiedName == managerName && p.Identity == managerIdentity) {
                            manager = p as GalleryManager;
                            break;
                        }
                    }
                    if(manager == null) {
                        foreach(Popup p in Demand) {
                            if(p.GetType().AssemblyQualifiedName == managerName && p.Identity == managerIdentity) {
                                manager = p as GalleryManager;
                                break;
                            }
                        }
                    }
                    if(manager == null) {
                        foreach(Popup p in Preload) {
                            if(p.GetType().AssemblyQualifiedName == managerName) {
                                manager = p as GalleryManager;
                                break;
                            }
                        }
                        if(manager == null) {
                            foreach(Popup p in Demand) {
                                if(p.GetType().AssemblyQualifiedName == managerName) {
                                    manager = p as GalleryManager;
                                    break;
                                }
                            }
                        }
                    }
                    if(manager == null) {
                        Type type = Type.GetType(managerName, false, true);
                        if(type == null || !typeof(GalleryManager).IsAssignableFrom(type)) {
                            return null;
                        }
                        ConstructorInfo ci = type.GetConstructor(new Type[] { });
                        if(ci == null) {
                            return null;
                        }
                        manager = ci.Invoke(null) as GalleryManager;
                    }
                }
                try {
                    ContainerPage container = new ContainerPage();
                    StringBuilder sb = new StringBuilder();
                    StringWriter stringWriter = new StringWriter(sb);
                    HtmlTextWriter htmlTextWriter = new HtmlTextWriter(stringWriter);
                    container.SubstituteHtmlTextWriter = htmlTextWriter;
                    
                    // The container page is set to ignore the incoming request and to skip view
                    // state. That way the rendered fragment does not depend on the postback data
                    // that accompanied this call.
                    container.IgnoreRequest = true;
                    container.EnableViewState = false;
                    HtmlForm form = new HtmlForm();
                    HtmlGenericControl html = new HtmlGenericControl("html");
                    HtmlGenericControl body = new HtmlGenericControl("body");
                    
                    if(!string.IsNullOrEmpty(uiCulture)) {
                        this.Page.UICulture = uiCulture;
                    }
                    (popup as Popup).initRm(this.Page);
                    // The body is switched to right-to-left when the popup reports Hebrew, which
                    // is decided after initRm has applied the requested culture.
                    if((popup as Popup).IsHebrew()) {
                        body.Style["direction"] = "rtl";
                    }
                    HtmlHead head = new HtmlHead();
                    ScriptManager sm = new ScriptManager();
                    try {
                        // This read only probes whether the page's ScriptManager is available.
                        // During OnInit a failure returns null so that OnLoad or OnPreRender can
                        // try again. Later it is rethrown, the outer catch turns it into the
                        // message text, and that text becomes the response.
                        ScriptManager unused = this.ScriptManager;
                    } catch(Exception ex) {
                        if(init) {
                            return null;
                        } else {
                            throw ex;
                        }
                    }
                    // When the page uses a ToolkitScriptManager, the inner page gets one too, with
                    // the same CombineScripts setting, so scripts are delivered the same way.
                    ToolkitScriptManager tsm = this.ScriptManager as ToolkitScriptManager;
                    if(tsm != null) {
                        sm = new ToolkitScriptManager();
                        (sm as ToolkitScriptManager).CombineScripts = tsm.CombineScripts;
                    }
                    container.Controls.Add(html);
                    html.Controls.Add(head);
                    html.Controls.Add(body);
                    body.Controls.Add(form);
                    form.Controls.Add(sm);
                    // A popup with a gallery manager uses the two-argument OnFly. In preview mode
                    // the popup is cast to BrowserWithPreview, and the trimmed preview value is
                    // passed.
                    if(manager != null) {
                        form.Controls.Add(popup.OnFly(this.Page, manager));
                    } else {
                        form.Controls.Add(
                            isPreview ? (popup as BrowserWithPreview).OnFlyPreview(this.Page, preview) : popup.OnFly(this.Page)
                        );
                    }
                    if(!isPreview) {
                        body.Attributes.Add("onload", "parent.iframeLoaded(window);");
                    } else {
                        body.Attributes.Add("onload", "parent.previewIframeLoaded(window);");
                    }

                    //reset default styles
                    body.Style[HtmlTextWriterStyle.BackgroundColor] = "white";
                    body.Style[HtmlTextWriterStyle.Margin] = "0px";
                    body.Style[HtmlTextWriterStyle.Padding] = "0px";
                    body.Style[HtmlTextWriterStyle.BorderWidth] = "0px";
                    // Clears whatever the real page has buffered so far. The response then carries
                    // only the text that the caller writes.
                    this.Page.Response.Clear();
                    container.AppRelativeVirtualPath = this.Page.AppRelativeVirtualPath;
                    // View state MAC, encryption and event validation are all switched off for
                    // this inner page, so it renders without the outer page's keys or registered
                    // events.
                    container.EnableViewStateMac = false;
                    container.ViewStateEncryptionMode = ViewStateEncryptionMode.Never;
                    container.EnableEventValidation = false;
                    container.ProcessRequest(HttpContext.Current);
                    result = sb.ToString();
                } catch(Exception ex) {
                    result = ex.Message;
                }
            }
            return result;
        }
        /// <summary>
        /// Serves the asynchronous load of a demand popup requested through the form field
        /// "__OAT_POPUPHOLDER_LPCL". Only Demand is searched, by type name and identity. The popup
        /// is rendered inside an UpdatePanel on an inner page, using the script manager, panel and
        /// popup IDs sent by the client, so the client can apply the result as a partial update.
        /// </summary>
        string checkAjaxPopup(bool init) {
            //LoadPopupControl
            string result = null;
            string name = this.Context.Request.Form["__OAT_POPUPHOLDER_LPCL"];
            if(name != null && name.Length > 0) {
                string unqID = this.Context.Request.Form["__OAT_POPUPHOLDER_SMID"];
                string upID = this.Context.Request.Form["__OAT_POPUPHOLDER_UPID"];
                string lpID = this.Context.Request.Form["__OAT_POPUPHOLDER_LPID"];
                string identity = this.Context.Request.Form["__OAT_POPUPHOLDER_LPDD"];
                string ui = this.Context.Request.Form["__OAT_POPUPHOLDER_UICulture"];
                string popupParams = this.Context.Request.Form["__OAT_POPUPHOLDER_PARAMS"];
                Popup popup = null;
                foreach(Popup p in Demand) {
                    if(p.GetType().AssemblyQualifiedName == name && p.Identity == identity) {
                        // During OnInit, a popup whose children already exist is skipped, so the
                        // control hierarchy is not changed at that stage.
                        if(!p.chieldrenCreated || !init) {//exept case at LoadPopupControl() state of controls hierarchy should not change...
                            popup = p;
                            break;
                        }
                    }
                }
                Type basePopupType = typeof(Popup);
                Type popupType = null;
                Popup viewStatePopup = null;
                // A popup that has already built its children is not rendered directly. It is kept
                // as the source of property values for a fresh instance, and popup is cleared to
                // force that rebuild.
                if(popup != null && popup.chieldrenCreated) {
                    viewStatePopup = popup;
                    popup = null;
                }
                // popupType is still null at this point, so a new instance is built only when no
                // usable popup was found and either the call comes from OnInit or ChangingOnLoad
                // is set.
                if(popupType != null || popup == null && (init || this.ChangingOnLoad)) {
                    if(popupType == null) {
                        popupType = Type.GetType(name, false, true);
                        if(popupType == null) {
                            return null;
                        }
                    }
                    Type type = popupType;
                    // Walks the base types until it reaches Popup or object. For example, a class
                    // derived from Popup through an intermediate class reaches Popup and is
                    // accepted, while an unrelated class reaches object and gives null. Popup
                    // itself is accepted without looping.
                    while(type != typeof(object) && type != basePopupType) {
                        type = type.BaseType;
                    }
                    if(type != basePopupType) {
                        return null;
                    }
                    ConstructorInfo ci = popupType.GetConstructor(new Type[] { });
                    if(ci == null) {
                        return null;
                    }
                    popup = ci.Invoke(null) as Popup;
                    if(popup != null && viewStatePopup != null) {
                        // Copies every writable property except ID and Name from the existing
                        // instance. The != test compares object references, so boxed value types
                        // always count as different and are always copied.
                        PropertyInfo[] properties = popupType.GetProperties();
                        foreach(PropertyInfo property in properties) {
                            if(property.CanWrite) {
                                string propName = property.Name;
                                if(propName != "ID" && propName != "Name") {
                                    object value = property.GetValue(popup, null);
                                    object viewStateValue = property.GetValue(viewStatePopup, null);
                                    if(viewStateValue != value) {
                                        property.SetValue(popup, property.GetValue(viewStatePopup, null), null);
                                    }
                                }
                            }
                        }
                    }
                    if(popup != null && !string.IsNullOrEmpty(popupParams)) {
                        // The JSON object sent by the client is applied by matching each key,
                        // case-sensitively, to a writable property that carries
                        // ExtenderControlPropertyAttribute, inherited attributes included. Keys
                        // that match no such property are ignored.
                        Dictionary<string, object> paramsValues = (new JavaScriptSerializer().DeserializeObject(popupParams) as Dictionary<string, object>);
                        PropertyInfo[] properties = popupType.GetProperties();
                        foreach(KeyValuePair<string, object> valPair in paramsValues) {
                            foreach(PropertyInfo property in properties) {
                                if(property.CanWrite && property.Name == valPair.Key && property.IsDefined(typeof(ExtenderControlPropertyAttribute), true)) {
                                    object value = property.GetValue(popup, null);
                                    object viewStateValue = valPair.Value;
                                    if(viewStateValue != value) {
                                        property.SetValue(popup, viewStateValue, null);
                                    }
                                }
                            }
                        }
                    }
                }
                if(popup == null) {
                    return null;
                }
                try {
                    ContainerPage container = new ContainerPage();
                    StringBuilder sb = new StringBuilder();
                    StringWriter stringWriter = new StringWriter(sb);
                    HtmlTextWriter htmlTextWriter = new HtmlTextWriter(stringWriter);
                    container.SubstituteHtmlTextWriter = htmlTextWriter;
                    
                    container.EnableViewState = false;
                     
                    HtmlHead head = new HtmlHead();
                    HtmlForm form = new HtmlForm();
                    ScriptManager sm = new ScriptManager();
                    try {
                        ScriptManager unused = this.ScriptManager;
                    } catch (Exception ex) {
                        if(init) {
                            return null;
                        } else {
                            throw ex;
                        }
                    }
                    ToolkitScriptManager tsm = this.ScriptManager as ToolkitScriptManager;
                    if(tsm != null) {
                        sm = new ToolkitScriptManager();
                        (sm as ToolkitScriptManager).CombineScripts = tsm.CombineScripts;
                    }
                    // The IDs come from the client's form fields, so the rendered script manager,
                    // panel and popup match the element IDs the client expects to replace.
                    sm.ID = unqID;
                    container.Controls.Add(head);
                    container.Controls.Add(form);
                    form.Controls.Add(sm);
                    UpdatePanel up = new UpdatePanel();
                    up.UpdateMode = UpdatePanelUpdateMode.Conditional;
                    up.ID = upID;
                    form.Controls.Add(up);
                    // Unlike the on-the-fly page, this one takes its culture from the form field
                    // and keeps view state MAC enabled.
                    container.UICulture = ui;
                    container.AppRelativeVirtualPath = this.Page.AppRelativeVirtualPath;
                    container.EnableViewStateMac = true;
                    up.ContentTemplateContainer.Controls.Add(popup);
                    popup.ID = lpID;
                    this.Page.Response.Clear();
                    container.ProcessRequest(HttpContext.Current);
                    result = sb.ToString();
                } catch(Exception ex) {
                    result = ex.Message;
                }
            }
            return result;
        }
        #endregion
        #region image browser helpers

        /// <summary>
        /// GetThumbnailImage requires an abort delegate, and returning false never asks it to stop.
        /// </summary>
        private bool ThumbnailCallback() {
            return false;
        }
        #endregion
        /// <summary>
        /// Besides the handler pass, this answers thumbnail requests that carry both
        /// "__OAT_POPUPHOLDER_ONFLYPREVIEWIMAGE" and "__OAT_POPUPHOLDER_IMAGEBROWSERTYPE". The
        /// image bytes come from a freshly built ImageBrowser of the named type.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);

            if(!this.IsDesign) {
                string previewImage = this.Context.Request.QueryString["__OAT_POPUPHOLDER_ONFLYPREVIEWIMAGE"];
                string imageBrowserType = this.Context.Request.QueryString["__OAT_POPUPHOLDER_IMAGEBROWSERTYPE"];

                if(previewImage != null && previewImage.Length > 0 &&
                    imageBrowserType != null && imageBrowserType.Length > 0
                    ) {
                    int maxWidth = 100;
                    int maxHeight = 100;
                    // Only "%20" is turned back into a space; no other escape sequences in the
                    // path are decoded.
                    string path = previewImage.Replace("%20", " ");
                    byte[] data = null;
                    Type type = Type.GetType(imageBrowserType, false, true);
                    // No instance is created when the type is missing, is not an ImageBrowser, or
                    // has no parameterless constructor. In that case data stays null, and an empty
                    // image/gif response is sent.
                    ConstructorInfo ci = (type != null && typeof(Obout.Ajax.UI.HTMLEditor.Popups.ImageBrowser).IsAssignableFrom(type)) ? type.GetConstructor(new Type[] { }) : null;
                    if(ci != null) {
                        Obout.Ajax.UI.HTMLEditor.Popups.ImageBrowser imageBrowser = ci.Invoke(null) as Obout.Ajax.UI.HTMLEditor.Popups.ImageBrowser;
                        data = imageBrowser.GetImageBytes(path);
                    }

                    if(data != null) {
                        MemoryStream m = new MemoryStream(data);
                        m.Position = 0;
                        System.Drawing.Image img = System.Drawing.Image.FromStream(m);
                        System.Drawing.Image.GetThumbnailImageAbort myCallback = new System.Drawing.Image.GetThumbnailImageAbort(this.ThumbnailCallback);
                        int srcImageWidth = img.Width;
                        int srcImageHeight = img.Height;
                        // Width is capped first and height second, each step keeping the aspect
                        // ratio and truncating. For example, 400x200 becomes 100x50, and 50x300
                        // becomes 16x100. A very flat image such as 1000x4 gives a height of 0,
                        // which is raised to 5 below.
                        if(srcImageWidth > maxWidth) {
                            srcImageHeight = (int)(srcImageHeight * ((double)maxWidth / srcImageWidth));
                            srcImageWidth = maxWidth;
                        }
                        if(srcImageHeight > maxHeight) {
                            srcImageWidth = (int)(srcImageWidth * ((double)maxHeight / srcImageHeight));
                            srcImageHeight = maxHeight;
                        }
                        if(srcImageHeight == 0) {
                            srcImageHeight = 5;
                        }
                        if(srcImageWidth == 0) {
                            srcImageWidth = 5;
                        }
                        System.Drawing.Image thumb = img.GetThumbnailImage(srcImageWidth, srcImageHeight, myCallback, IntPtr.Zero);
                        m.Close();
                        MemoryStream m1 = new MemoryStream();
                        m1.Position = 0;
                        // The thumbnail is saved in the source image's format, but the
                        // Content-Type sent is image/gif whatever that format is.
                        thumb.Save(m1, img.RawFormat);
                        thumb.Dispose();
                        img.Dispose();
                        m1.Position = 0;
                        data = new byte[m1.Length];
                        m1.Read(data, 0, (int)m1.Length);
                        m1.Close();
                        this.Page.Response.ContentType = "image/gif";
                        this.Page.Response.BinaryWrite(data);
                        // Ending the response stops the page lifecycle, so no other handler or
                        // render runs for this request.
                        this.Page.Response.End();
                    } else {
                        this.Page.Response.ContentType = "image/gif";
                        this.Page.Response.End();
                    }
                } else {
                    // Here the preview image is missing but an image browser type is present. The
                    // reply is a short "not found" text built from the HTML-encoded on-the-fly
                    // name and client ID.
                    string check = this.Context.Request.QueryString["__OAT_POPUPHOLDER_ONFLY"];
                    if(imageBrowserType != null && imageBrowserType.Length > 0) {
                        this.Context.Response.Write("'" + HttpUtility.HtmlEncode(check) + "' not found " + HttpUtility.HtmlEncode(this.Context.Request["__OAT_POPUPHOLDER_CLIENTID"]));
                        this.Context.Response.End();
                    } else {
                        // With ChangingOnLoad set, the first pass is left to OnLoad so that page
                        // code can change properties first. Otherwise the handlers run with init
                        // set to true, and a handler that cannot work yet returns null.
                        if(!ChangingOnLoad) {
                        string pops = this.Context.Request["__OAT_POPUPHOLDER_CLIENTID"];
                            if(!string.IsNullOrEmpty(pops) && pops == this.ClientID) {
                            string str = null;
                            if(str == null) {
                                str = checkOnFlyPopup(true);
                            }
                            if(str == null) {
                                str = checkAjaxPopup(true);
                            }
                            if(str == null) {
                                str = checkFormAction(true);
                                }
                            if(str != null) {
                                this.Context.Response.Write(str);
                                this.Context.Response.End();
                            }
                        }
                    }
                }
            }
        }
            }
        /// <summary>
        /// Depth-first: children are ensured before InnerPopups is read, and each inner popup's own
        /// inner popups are gathered too. All of them go into the flat list.
        /// </summary>
        private void ensureInnerPopups(PopupCollection popups, Popup popup) {
            popup.EnsureChildControls(this.Page);
            foreach(Popup innerPop in popup.InnerPopups) {
                popups.Add(innerPop);
                ensureInnerPopups(popups, innerPop);
            }
        }

        /// <summary>
        /// For a request aimed at this holder, inner popups are registered first so that the
        /// handlers can find them by type. They are collected into a separate list and only then
        /// added, so Demand and Preload are not changed while being enumerated. AddPopup returns
        /// existing matches instead of adding duplicates.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            
            if(!this.IsDesign) {
                string pops = this.Context.Request["__OAT_POPUPHOLDER_CLIENTID"];
                if(!string.IsNullOrEmpty(pops) && pops == this.ClientID) {
                    PopupCollection innerPopups = new PopupCollection();
                    foreach(Popup p in Demand) {
                        ensureInnerPopups(innerPopups, p);
                    }
                    foreach(Popup p in Preload) {
                        ensureInnerPopups(innerPopups, p);
                    }
                    foreach(Popup p in innerPopups) {
                        this.AddPopup(p);
                    }
                    string str = null;
                    if(str == null) {
                        str = checkOnFlyPopup(false);
                    }
                    if(str == null) {
                        str = checkAjaxPopup(false);
                    }
                    if(str == null) {
                        str = checkFormAction(false);
                    }
                    if(str != null) {
                        this.Context.Response.Write(str);
                        this.Context.Response.End();
                    }
                }
            }
        }
        /// <summary>
        /// Controls are cleared first, so the tree is rebuilt from the collections each time.
        /// Demand popups get only an empty UpdatePanel placeholder whose Label serves as the
        /// Substitute. Preloaded popups are rendered directly inside z-indexed divs.
        /// </summary>
        private void fillControls() {
            this.Controls.Clear();

            foreach(Popup p in Demand) {
                UpdatePanel substituteControl = new UpdatePanel();
                substituteControl.UpdateMode = UpdatePanelUpdateMode.Conditional;
                Label substituteContent = new Label();
                substituteControl.ContentTemplateContainer.Controls.Add(substituteContent);
                p.Owner = substituteControl;
                p.Substitute = substituteContent;
                this.Controls.Add(substituteControl);
                //to avoid wrong id autogeneration
                substituteContent.ID = "";
            }
            foreach(Popup p in Preload) {
                HtmlGenericControl div = new HtmlGenericControl("div");
                div.Controls.Add(p);
                p.Owner = div;
                p.Style[HtmlTextWriterStyle.ZIndex] = this.PopupsZIndex.ToString(); ;
                this.Controls.Add(div);
            }
            
            // The progress image is placed 900 pixels above the viewport, so it loads with the
            // page without being visible. Its reference is kept so that DescribeComponent can send
            // its ClientID.
            System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
            image.ImageUrl = this.ProgressImageSrc;
            image.Style["position"] = "absolute";
            image.Style["top"] = "-900px";
            image.Style["left"] = "0px";
            image.Attributes.Add("alt", "");
            image.ID = "";
            this.Controls.Add(image);
            _image = image;
        }

        /// <summary>
        /// Set only by fillControls. While it is null, no progressImageID is described.
        /// </summary>
        System.Web.UI.WebControls.Image _image;

        /// <summary>
        /// This is the last chance for the handlers. When one answers, the method returns before
        /// fillControls and before wasPreRender is set. Otherwise the popups are placed, and the
        /// flag makes any later AddPopup call wrap its popup itself.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
            if(!this.IsDesign) {
                string pops = this.Context.Request["__OAT_POPUPHOLDER_CLIENTID"];
                if(!string.IsNullOrEmpty(pops) && pops == this.ClientID) {
                    string str = null;
                    if(str == null) {
                        str = checkOnFlyPopup(false);
                    }
                    if(str == null) {
                        str = checkAjaxPopup(false);
                    }
                    if(str == null) {
                        str = checkFormAction(false);
                    }
                    if(str != null) {
                        this.Context.Response.Write(str);
                        this.Context.Response.End();
                        return;
                    }
                }
            }
            this.fillControls();
            base.OnPreRender(e);
            this.wasPreRender = true;
        }

        protected override void Render(HtmlTextWriter writer) {
            if(!this.IsDesign) {
                // If a popup load was requested and still reaches rendering, no handler answered
                // it, so the request fails with the requested name in the message. At design time
                // a text placeholder is written before the base rendering.
                string uniqueID = this.Context.Request.Form["__OAT_POPUPHOLDER_LPCL"];
                if(uniqueID != null && uniqueID.Length > 0) {
                    throw new Exception("'" + uniqueID + "' not found");
                }
            } else {
                writer.Write("[PopupHolder]");
            }
            base.Render(writer);
        }
        /// <summary>
        /// Set at the end of OnPreRender. AddPopup reads it to decide whether it must create the
        /// wrapper controls itself.
        /// </summary>
        bool wasPreRender = false;
        /// <summary>
        /// The late-bind IDs are joined with semicolons: for example, IDs "a" and "b" become "a;b".
        /// Neither property is added when there is nothing to send.
        /// </summary>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor) {
            if(this._image != null) {
                descriptor.AddProperty("progressImageID", this._image.ClientID);
            }
            if(this.lateBindControlIDs.Count > 0) {
                string list = "";
                for(int i = 0; i < this.lateBindControlIDs.Count; i++) {
                    if(list.Length > 0) {
                        list += ";";
                    }
                    list += this.lateBindControlIDs[i];
                }
                descriptor.AddProperty("lateBindControlIDs", list);
            }
            base.DescribeComponent(descriptor);
        }
        /// <summary>
        /// Exposes the protected base method publicly, so code outside the control can force child
        /// control creation.
        /// </summary>
        public void EnsureChildControls() {
            base.EnsureChildControls();
        }
    }
}
