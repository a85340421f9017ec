using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Xml;

namespace DrameTec.EasyMenu_Pro {
    /// <summary>
    /// Menu item.
    /// </summary>
    [ToolboxItem(false),
    Serializable]
    public class MenuItem: ItemBase {

        #region InnerHTML

        /// <summary>
        /// Text or any client side code to display.
        /// </summary>
        [Category("Behavior"),
        Description("Text or any client side code to display."),
        DefaultValue(""),
        Bindable(true),
        NotifyParentProperty(true)]
        public override string InnerHtml {
            get {
                object inner_HTML = ViewState["InnerHTML"];
                return inner_HTML == null ? string.Empty : (string)inner_HTML;
            }
            set { ViewState["InnerHTML"] = value; }
        }
        #endregion

        /// <summary>
        /// Text displayed as the item description.
        /// </summary>
        [Category("Behavior"),
        Description("Text or any client side code to display."),
        DefaultValue(""),
        Bindable(true),
        NotifyParentProperty(true)]
        public string ItemDescription {
            get {
                object itemDescription = ViewState["ItemDescription"];
                return itemDescription == null ? string.Empty : (string)itemDescription;
            }
            set { ViewState["ItemDescription"] = value; }
        }

        /// <summary>
        /// URL to open when user clicks.
        /// </summary>
        [Category("Behavior"),
        Description("URL to open when user clicks."),
        DefaultValue(""),
        Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor)),
        Bindable(true)]
        public string Url {
            get {
                object url = ViewState["Url"];
                return url == null ? string.Empty : (string)url;
            }
            set { ViewState["Url"] = value; }
        }

        /// <summary>
        /// URL target frame name.
        /// </summary>
        [Category("Behavior"),
        Description("URL target frame name."),
        DefaultValue(""),
        Bindable(true)]
        public string UrlTarget {
            get {
                object urlTarget = ViewState["UrlTarget"];
                return urlTarget == null ? string.Empty : (string)urlTarget;
            }
            set { ViewState["UrlTarget"] = value; }
        }

        /// <summary>
        /// Client side code to run when user clicks.
        /// </summary>
        [Category("Behavior"),
        Description("Client side code to run when user clicks."),
        DefaultValue(""),
        Bindable(true)]
        public string OnClientClick {
            get {
                object onClientClick = ViewState["OnClientClick"];
                return onClientClick == null ? string.Empty : (string)onClientClick;
            }
            set { ViewState["OnClientClick"] = value; }
        }

        /// <summary>
        /// If the menu should hide upon clicking this item or not.
        /// </summary>
        [Category("Behavior"),
        Description("If the menu should hide upon clicking this item or not."),
        DefaultValue(true),
        Bindable(true)]
        public override bool AutoHideMenu {
            get {
                object autoHideMenu = ViewState["AutoHideMenu"];
                return (autoHideMenu == null || (bool)autoHideMenu);
            }
            set { ViewState["AutoHideMenu"] = value; }
        }

        /// <summary>
        /// If the item is disabled or not.
        /// </summary>
        [Category("Behavior"),
        Description("If the item is disabled or not."),
        DefaultValue(false),
        Bindable(true),
        NotifyParentProperty(true)]
        public bool Disabled {
            get {
                object disabled = ViewState["Disabled"];
                return (disabled != null && (bool)disabled);
            }
            set { ViewState["Disabled"] = value; }
        }

        /// <summary>
        /// Gets the addon attributes which extend the base addons attributes.
        /// </summary>
        public override string AddonAttributes {
            get {
                return (OnClientClick.Length > 0 ? " OnClientClick=\"" + OnClientClick.Replace("\"", "&quot;") + "\"" : string.Empty)
                    + (Disabled ? " disabled=\"disabled\"" : "")
                    + (ItemDescription.Length > 0 ? " description=\"" + ItemDescription + "\"" : string.Empty);
            }
        }


        /// <summary>
        /// Image to show near the MenuItem.
        /// </summary>
        [Category("Appearance"),
        Description("Image to show near the MenuItem."),
        DefaultValue(""),
        Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor)),
        Bindable(true)]
        public override string Icon {
            get {
                if (AllowsIcon) {
                    object icon = ViewState["Icon"];
                    return icon == null ? string.Empty : (string)icon;
                }
                return string.Empty;
            }
            set { ViewState["Icon"] = value; }
        }

        /// <summary>
        /// If this item allows an icon to be shown near it.
        /// </summary>
        [Category("Appearance"),
        Description("If this item allows an icon to be shown near it."),
        DefaultValue(true),
        Bindable(true)]
        public override bool AllowsIcon {
            get {
                object allowsIcon = ViewState["AllowsIcon"];
                return (allowsIcon == null || (bool)allowsIcon);
            }
            set { ViewState["AllowsIcon"] = value; }
        }

        /// <summary>
        /// If the submenu has a hover submenu.
        /// </summary>
        internal bool HasSubmenu {
            get {
                object hasSubmenu = ViewState["HasSubmenu"];
                return (hasSubmenu != null && (bool)hasSubmenu);
            }
            set { ViewState["HasSubmenu"] = value; }
        }

        /// <summary>
        /// Creates a new instance of MenuItem class.
        /// </summary>
        public MenuItem() {
        }

        /// <summary>
        /// Creates a new instance of MenuItem class.
        /// </summary>
        /// <remarks>It does not define the MenuItem inner content.</remarks>
        /// <param name="id">Menu item id used to identify the item.</param>
        public MenuItem(string id)
            : this() {
            ID = id;
        }

        /// <summary>
        /// Creates a new instanse of MenuItem class.
        /// It will have no Url assigned, will have no target frame, will allow icon, no client events assigned.
        /// </summary>
        /// <param name="id">Menu item id used to identify the item.</param>
        /// <param name="InnerHtml">Item inner content. Can be text or any client side code to be displayed in the item (item cell).</param>
        public MenuItem(string id, string InnerHtml)
            : this(id) {
            this.InnerHtml = InnerHtml;
        }

        /// <summary>
        /// Creates a new instanse of MenuItem class.
        /// It will have no Url assigned, will have no target frame, will allow icon, no client events assigned.
        /// </summary>
        /// <param name="id">Menu item id used to identify the item.</param>
        /// <param name="InnerHtml">Item inner content. Can be text or any client side code to be displayed in the item (item cell).</param>
        /// <param name="Icon">Icon which is displayed near the item if the parent menu supports the icons and if this item is allowed to have one.</param>
        public MenuItem(string id, string InnerHtml, string Icon)
            : this(id, InnerHtml) {
            this.Icon = Icon;
        }

        /// <summary>
        /// Creates a new instanse of MenuItem class.
        /// It will have no target frame, will allow icon, no client events assigned.
        /// </summary>
        /// <param name="id">Menu item id used to identify the item.</param>
        /// <param name="InnerHtml">Item inner content. Can be text or any client side code to be displayed in the item (item cell).</param>
        /// <param name="Icon">Icon which is displayed near the item if the parent menu supports the icons and if this item is allowed to have one.</param>
        /// <param name="Url">Url where the client browser will be redirected when item is clicked. If target frame is not specified the client browser will redirect in the top window.</param>
        public MenuItem(string id, string InnerHtml, string Icon, string Url)
            : this(id, InnerHtml, Icon) {
            this.Url = Url;
        }

        /// <summary>
        /// Creates a new instanse of MenuItem class.
        /// Will allow icon, no client events assigned.
        /// </summary>
        /// <param name="id">Menu item id used to identify the item.</param>
        /// <param name="InnerHtml">Item inner content. Can be text or any client side code to be displayed in the item (item cell).</param>
        /// <param name="Icon">Icon which is displayed near the item if the parent menu supports the icons and if this item is allowed to have one.</param>
        /// <param name="Url">Url where the client browser will be redirected when item is clicked. If target frame is not specified the client browser will redirect in the top window.</param>
        /// <param name="UrlTarget">Target frame in which the Url will be open.</param>
        public MenuItem(string id, string InnerHtml, string Icon, string Url, string UrlTarget)
            : this(id, InnerHtml, Icon, Url) {
            this.UrlTarget = UrlTarget;
        }

        /// <summary>
        /// Creates a new instanse of MenuItem class.
        /// Will allow icon regardless of the assigned value.
        /// </summary>
        /// <param name="id">Menu item id used to identify the item.</param>
        /// <param name="InnerHtml">Item inner content. Can be text or any client side code to be displayed in the item (item cell).</param>
        /// <param name="Icon">Icon which is displayed near the item if the parent menu supports the icons and if this item is allowed to have one.</param>
        /// <param name="Url">Url where the client browser will be redirected when item is clicked. If target frame is not specified the client browser will redirect in the top window.</param>
        /// <param name="UrlTarget">Target frame in which the Url will be open.</param>
        /// <param name="OnClientClick">Client side code that will be executed when user clicks on the item indifferent if the Url (client redirect) is assigned or not.</param>
        public MenuItem(string id, string InnerHtml, string Icon, string Url, string UrlTarget, string OnClientClick)
            : this(id, InnerHtml, Icon, Url, UrlTarget) {
            this.OnClientClick = OnClientClick;
        }

        /// <summary>
        /// Creates a new instanse of MenuItem class.
        /// </summary>
        /// <param name="id">Menu item id used to identify the item.</param>
        /// <param name="InnerHtml">Item inner content. Can be text or any client side code to be displayed in the item (item cell).</param>
        /// <param name="Icon">Icon which is displayed near the item if the parent menu supports the icons and if this item is allowed to have one.</param>
        /// <param name="Url">Url where the client browser will be redirected when item is clicked. If target frame is not specified the client browser will redirect in the top window.</param>
        /// <param name="UrlTarget">Target frame in which the Url will be open.</param>
        /// <param name="OnClientClick">Client side code that will be executed when user clicks on the item indifferent if the Url (client redirect) is assigned or not.</param>
        /// <param name="AllowsIcon">Flag used to be indicate if the Icon should be allowed or not to be displayed near this item if the parent menu supports the icons.</param>
        public MenuItem(string id, string InnerHtml, string Icon, string Url, string UrlTarget, string OnClientClick, bool AllowsIcon)
            : this(id, InnerHtml, Icon, Url, UrlTarget, OnClientClick) {
            this.AllowsIcon = AllowsIcon;
        }

        /// <summary>
        /// Serializes the specified menu item into a Xml file by using xml as format type.
        /// </summary>
        /// <param name="parentNode">Xml element format type- Xml.XmlElement</param>
        public override void Serialize(ref System.Xml.XmlElement parentNode) {
            parentNode.SetAttribute("ID", ID);
            parentNode.SetAttribute("InnerHtml", InnerHtml);
            parentNode.SetAttribute("Icon", Icon);
            parentNode.SetAttribute("Url", Url);
            parentNode.SetAttribute("UrlTarget", UrlTarget);
            parentNode.SetAttribute("OnClientClick", OnClientClick);
            parentNode.SetAttribute("AllowsIcon", AllowsIcon.ToString());
            parentNode.SetAttribute("AutoHideMenu", AutoHideMenu.ToString());
            parentNode.SetAttribute("Description", ItemDescription);
            parentNode.SetAttribute("Disabled", Disabled.ToString());
        }

        /// <summary>
        /// De-serializes the specifief Xml file into the initial format.
        /// </summary>
        /// <param name="parentNode">Xml element format type- Xml.XmlElement</param>
        public override void Deserialize(System.Xml.XmlElement parentNode) {
            ID = parentNode.GetAttribute("ID");
            InnerHtml = parentNode.GetAttribute("InnerHtml");
            Icon = parentNode.GetAttribute("Icon");
            Url = parentNode.GetAttribute("Url");
            UrlTarget = parentNode.GetAttribute("UrlTarget");
            OnClientClick = parentNode.GetAttribute("OnClientClick");
            AllowsIcon = bool.Parse(parentNode.GetAttribute("AllowsIcon"));
            AutoHideMenu = bool.Parse(parentNode.GetAttribute("AutoHideMenu"));
            ItemDescription = parentNode.GetAttribute("Description");
            Disabled = bool.Parse(parentNode.GetAttribute("Disabled"));
        }
    }

}
