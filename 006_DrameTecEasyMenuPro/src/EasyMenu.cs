using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web;
using System.Web.Compilation;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace DrameTec.EasyMenu_Pro {
    /// <summary>
    /// Menu of MenuItem and MenuSeparator components, laid out horizontally or vertically.
    /// </summary>
    [ParseChildren(true),
    PersistChildren(false),
    Designer(typeof(Designer.EasyMenuDesigner))]
    public class EasyMenu: Control, INamingContainer {
        private CSSClassesCollection _CSSClassesCollection = new CSSClassesCollection();
        private MenuItemBaseCollection _Components;

        /// <summary>
        /// Creates a new instance of EasyMenu class.
        /// </summary>
        public EasyMenu() {
            _Components = new MenuItemBaseCollection(_CSSClassesCollection);
        }

        /// <summary>
        /// The menu items and separators.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Editor(typeof(Designer.EasyMenuItemsEditor), typeof(UITypeEditor))]
        public MenuItemBaseCollection Components {
            get { return _Components; }
        }

        /// <summary>
        /// The CSS classes of each type of menu component.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Editor(typeof(Designer.MenuComponentsCSSClassesCollectionEditor), typeof(UITypeEditor))]
        public CSSClassesCollection CSSClassesCollection {
            get { return _CSSClassesCollection; }
        }

        /// <summary>
        /// Folder of the menu's style.css; none: the built-in style sheet.
        /// </summary>
        [DefaultValue("")]
        public string StyleFolder {
            get {
                object styleFolder = ViewState["StyleFolder"];
                return styleFolder == null ? string.Empty : (string)styleFolder;
            }
            set { ViewState["StyleFolder"] = value; }
        }

        /// <summary>
        /// CSS class of the menu.
        /// </summary>
        [DefaultValue("")]
        public string CSSMenu {
            get {
                object cssMenu = ViewState["CSSMenu"];
                return cssMenu == null ? string.Empty : (string)cssMenu;
            }
            set { ViewState["CSSMenu"] = value; }
        }

        /// <summary>
        /// Width of the menu.
        /// </summary>
        public Unit Width {
            get {
                object width = ViewState["Width"];
                return width == null ? Unit.Empty : (Unit)width;
            }
            set { ViewState["Width"] = value; }
        }

        /// <summary>
        /// If the components are laid out horizontally or vertically.
        /// </summary>
        [DefaultValue(MenuPosition.Horizontal)]
        public MenuPosition Position {
            get {
                object position = ViewState["Position"];
                return position == null ? MenuPosition.Horizontal : (MenuPosition)position;
            }
            set { ViewState["Position"] = value; }
        }

        /// <summary>
        /// If the components show their icons.
        /// </summary>
        [DefaultValue(false)]
        public bool UseIcons {
            get {
                object useIcons = ViewState["UseIcons"];
                return (useIcons != null && (bool)useIcons);
            }
            set { ViewState["UseIcons"] = value; }
        }

        /// <summary>
        /// On which side of the components the icons are shown.
        /// </summary>
        [DefaultValue(MenuIconsPosition.Left)]
        public MenuIconsPosition IconsPosition {
            get {
                object iconsPosition = ViewState["IconsPosition"];
                return iconsPosition == null ? MenuIconsPosition.Left : (MenuIconsPosition)iconsPosition;
            }
            set { ViewState["IconsPosition"] = value; }
        }

        /// <summary>
        /// Keeps the components and their CSS classes as Xml in the view state.
        /// </summary>
        protected override object SaveViewState() {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("EasyMenu");
            foreach (CSSClasses classes in CSSClassesCollection) {
                XmlElement node = document.CreateElement("CSSClasses");
                classes.Serialize(ref node);
                root.AppendChild(node);
            }
            foreach (ItemBase component in Components) {
                XmlElement node = document.CreateElement(component.GetType().FullName);
                component.Serialize(ref node);
                root.AppendChild(node);
            }
            ViewState["Components"] = root.OuterXml;
            return base.SaveViewState();
        }

        /// <summary>
        /// Restores the components and their CSS classes kept by SaveViewState.
        /// </summary>
        protected override void LoadViewState(object savedState) {
            base.LoadViewState(savedState);
            string xml = (string)ViewState["Components"];
            if (xml == null)
                return;
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            ArrayList parsed = new ArrayList(Components);
            Components.Clear();
            CSSClassesCollection.Clear();
            foreach (XmlElement node in document.DocumentElement.ChildNodes) {
                if (node.Name == "CSSClasses") {
                    CSSClasses classes = new CSSClasses();
                    classes.Deserialize(node);
                    CSSClassesCollection.Add(classes);
                    continue;
                }
                // the components of the markup keep their instances (the page's fields point at them)
                Type type = BuildManager.GetType(node.Name, true);
                ItemBase component = null;
                foreach (ItemBase item in parsed)
                    if (item.GetType() == type && item.ID == node.GetAttribute("ID"))
                        component = item;
                if (component == null)
                    component = (ItemBase)Activator.CreateInstance(type);
                component.Deserialize(node);
                Components.Add(component);
            }
        }

        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptResource(typeof(EasyMenu), "DrameTec.EasyMenu_Pro.EasyMenu.js");
        }

        protected override void Render(HtmlTextWriter writer) {
            writer.Write("<link rel=\"stylesheet\" type=\"text/css\" href=\"" + (StyleFolder != string.Empty ?
                ResolveUrl(StyleFolder + "/style.css") :
                Page.ClientScript.GetWebResourceUrl(typeof(EasyMenu), "DrameTec.EasyMenu_Pro.style.css")) + "\" />");
            writer.Write("<div id=\"" + ClientID + "\"" +
                (CSSMenu != string.Empty ? " class=\"" + CSSMenu + "\"" : "") +
                (Width.IsEmpty ? "" : " style=\"width:" + Width + "\"") + ">");
            writer.Write("<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\" width=\"100%\">");
            if (Position == MenuPosition.Horizontal)
                writer.Write("<tr>");
            foreach (ItemBase component in Components) {
                if (Position == MenuPosition.Vertical)
                    writer.Write("<tr>");
                RenderComponent(writer, component);
                if (Position == MenuPosition.Vertical)
                    writer.Write("</tr>");
            }
            if (Position == MenuPosition.Horizontal)
                writer.Write("</tr>");
            writer.Write("</table></div>");

            writer.Write("<script type=\"text/javascript\">new EasyMenu('" + ClientID + "', {");
            for (int i = 0; i < CSSClassesCollection.Count; i++) {
                if (i > 0)
                    writer.Write(", ");
                CSSClassesCollection[i].Render(writer);
            }
            writer.Write("});</script>");
        }

        /// <summary>
        /// Renders one component as a table of its cells, with the classes of its type.
        /// </summary>
        private void RenderComponent(HtmlTextWriter writer, ItemBase component) {
            CSSClasses classes = new CSSClasses(component.GetType());
            foreach (CSSClasses typeClasses in CSSClassesCollection)
                if (typeClasses.ObjectType == classes.ObjectType)
                    classes = typeClasses;
            MenuItem item = component as MenuItem;

            writer.Write("<td><table cellpadding=\"0\" cellspacing=\"0\" border=\"0\" width=\"100%\" id=\"" + ClientID + "_" + component.ID +
                "\" class=\"" + classes.Component + "\" type=\"" + component.GetType().Name + "\"" +
                (component.AutoHideMenu ? " autohidemenu=\"true\"" : "") + component.AddonAttributes +
                (item != null && item.Url != string.Empty ? " url=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(item.Url)) + "\"" : "") +
                (item != null && item.UrlTarget != string.Empty ? " target=\"" + HttpUtility.HtmlAttributeEncode(item.UrlTarget) + "\"" : "") +
                "><tr><td class=\"" + classes.ComponentLeftRoundCornerCell + "\"></td>");
            string icon = "<td class=\"" + classes.ComponentIconCell + "\">" +
                (component.Icon != string.Empty ? "<img src=\"" + ResolveUrl(component.Icon) + "\" alt=\"\" />" : "") + "</td>";
            if (UseIcons && IconsPosition == MenuIconsPosition.Left)
                writer.Write(icon);
            writer.Write("<td class=\"" + classes.ComponentContentCell + "\">");
            component.RenderControl(writer);
            writer.Write("</td>");
            if (UseIcons && IconsPosition == MenuIconsPosition.Right)
                writer.Write(icon);
            writer.Write("<td class=\"" + classes.ComponentRightRoundCornerCell + "\"></td></tr></table></td>");
        }
    }
}
