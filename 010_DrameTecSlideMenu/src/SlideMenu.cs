// SlideMenu Control
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Windows.Forms.Design;
using System.Data.Design;
using System.Drawing;
using System.Collections.Specialized;
using DrameTec.SlideMenu.Designer;

namespace DrameTec.SlideMenu
{
    [ParseChildren(true), PersistChildren(false), Designer(typeof(DrameTec.SlideMenu.Designer.SlideMenuDesigner))]
    public class SlideMenu : Control, INamingContainer, IPostBackDataHandler
    {
        #region SlideMenu Properties

        string versionNumber = "3.3.1.5";

        private ScriptManagerHelper myScriptManager;

        #region MenuItems

        private SlideMenuItems _items;

        /// <summary>
        /// Gets the MenuItems collection, which contains all the parents and children elements
        /// </summary>
        [Category("Behavior"), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), PersistenceMode(PersistenceMode.InnerProperty), Editor(typeof(SlideMenuItemsEditor), typeof(UITypeEditor)), Description("SlideMenu Parents and Children collection.")]
        public SlideMenuItems MenuItems
        {
            get
            {
                if (_items == null)
                    _items = new SlideMenuItems();

                return _items;
            }
        }

        #endregion

        #region CSSParent

        /// <summary>
        /// Gets or sets the CSS class name for parents in normal mode, no mouse over or click.
        /// </summary>
        [Bindable(true), Category("Styles - Parent"), Description("CSS class name for parent."), DefaultValue("")]
        public string CSSParent
        {
            get
            {
                string s = (string)ViewState["CSSParent"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSParent"] = value;
            }
        }

        #endregion

        #region CSSParentOver

        /// <summary>
        /// Gets or sets the CSS class name for parents in when the mouse is over them but they are not selected yet.
        /// </summary>
        [Bindable(true), Category("Styles - Parent"), Description("CSS class name for parent with mouse over."), DefaultValue("")]
        public string CSSParentOver
        {
            get
            {
                string s = (string)ViewState["CSSParentOver"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSParentOver"] = value;
            }
        }

        #endregion

        #region CSSParentSelected

        /// <summary>
        /// Gets or sets the CSS class name for the selected parent.
        /// </summary>
        [Bindable(true), Category("Styles - Parent"), Description("CSS class name for selected parent."), DefaultValue("")]
        public string CSSParentSelected
        {
            get
            {
                string s = (string)ViewState["CSSParentSelected"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSParentSelected"] = value;
            }
        }

        #endregion

        #region CSSChild

        /// <summary>
        /// Gets or sets the CSS class name for children in normal mode, no mouse over or click.
        /// </summary>
        [Bindable(true), Category("Styles - Child"), Description("CSS class name for child"), DefaultValue("")]
        public string CSSChild
        {
            get
            {
                string s = (string)ViewState["CSSChild"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSChild"] = value;
            }
        }

        #endregion

        #region CSSChildOver

        /// <summary>
        /// Gets or sets the CSS class name for children when the mouse is over them but they are not selected yet.
        /// </summary>
        [Bindable(true), Category("Styles - Child"), Description("CSS class name for child with mouse over."), DefaultValue("")]
        public string CSSChildOver
        {
            get
            {
                string s = (string)ViewState["CSSChildOver"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSChildOver"] = value;
            }
        }

        #endregion

        #region CSSChildSelected

        /// <summary>
        /// Gets or sets the CSS class name for the selected child.
        /// </summary>
        [Bindable(true), Category("Styles - Child"), Description("CSS class name for selected child"), DefaultValue("")]
        public string CSSChildSelected
        {
            get
            {
                string s = (string)ViewState["CSSChildSelected"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSChildSelected"] = value;
            }
        }

        #endregion

        #region CSSMenu

        /// <summary>
        /// Gets or sets the CSS class name for the menu.
        /// </summary>
        [Bindable(true), Category("Styles - Other"), Description("CSS class name for menu."), DefaultValue("")]
        public string CSSMenu
        {
            get
            {
                string s = (string)ViewState["CSSMenu"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSMenu"] = value;
            }
        }

        #endregion

        #region CSSChildrenBox

        /// <summary>
        /// Gets or sets the CSS class name for the boxes containing the children.
        /// </summary>
        [Bindable(true), Category("Styles - Other"), Description("CSS class name for children box."), DefaultValue("")]
        public string CSSChildrenBox
        {
            get
            {
                string s = (string)ViewState["CSSChildrenBox"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSChildrenBox"] = value;
            }
        }

        #endregion

        #region ImageParent

        /// <summary>
        /// Gets or sets the image for parents in normal mode, no mouse over or click.
        /// </summary>
        [Bindable(true), Category("Image - Parent"), Description("Path to an image file for parent."), DefaultValue("")]
        public string ImageParent
        {
            get
            {
                string s = (string)ViewState["ImageParent"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["ImageParent"] = value;
            }
        }

        #endregion

        #region ImageParentOver

        /// <summary>
        /// Gets or sets the image for parents when the mouse is over them but they are not selected yet.
        /// </summary>
        [Bindable(true), Category("Image - Parent"), Description("Path to an image file for parent with mouse over."), DefaultValue("")]
        public string ImageParentOver
        {
            get
            {
                string s = (string)ViewState["ImageParentOver"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["ImageParentOver"] = value;
            }
        }

        #endregion

        #region ImageParentSelected

        /// <summary>
        /// Gets or sets the image for the selected parent.
        /// </summary>
        [Bindable(true), Category("Image - Parent"), Description("Path to an image file for selected parent."), DefaultValue("")]
        public string ImageParentSelected
        {
            get
            {
                string s = (string)ViewState["ImageParentSelected"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["ImageParentSelected"] = value;
            }
        }

        #endregion

        #region ImageChild

        /// <summary>
        /// Gets or sets the image for children in normal mode, no mouse over or click.
        /// </summary>
        [Bindable(true), Category("Image - Child"), Description("Path to an image file for child."), DefaultValue("")]
        public string ImageChild
        {
            get
            {
                string s = (string)ViewState["ImageChild"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["ImageChild"] = value;
            }
        }

        #endregion

        #region ImageChildOver

        /// <summary>
        /// Gets or sets the image for children when the mouse is over them but they are not selected yet.
        /// </summary>
        [Bindable(true), Category("Image - Child"), Description("Path to an image file for child with mouse over."), DefaultValue("")]
        public string ImageChildOver
        {
            get
            {
                string s = (string)ViewState["ImageChildOver"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["ImageChildOver"] = value;
            }
        }

        #endregion

        #region ImageChildSelected

        /// <summary>
        /// Gets or sets the image for the selected child.
        /// </summary>
        [Bindable(true), Category("Image - Child"), Description("Path to an image file for selected child."), DefaultValue("")]
        public string ImageChildSelected
        {
            get
            {
                string s = (string)ViewState["ImageChildSelected"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["ImageChildSelected"] = value;
            }
        }

        #endregion

        #region CSSImageParent

        /// <summary>
        /// Gets or sets the CSS class name for the parent images.
        /// </summary>
        [Bindable(true), Category("Styles - Other"), Description("CSS class name for parent image."), DefaultValue("")]
        public string CSSImageParent
        {
            get
            {
                string s = (string)ViewState["CSSImageParent"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSImageParent"] = value;
            }
        }

        #endregion

        #region CSSImageChild

        /// <summary>
        /// Gets or sets the CSS class name for the child images.
        /// </summary>
        [Bindable(true), Category("Styles - Other"), Description("CSS class name for child image."), DefaultValue("")]
        public string CSSImageChild
        {
            get
            {
                string s = (string)ViewState["CSSImageChild"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSImageChild"] = value;
            }
        }

        #endregion
        
        #region CSSPath

        /// <summary>
        /// Gets or sets the path to the CSS file that contains the classes for the menu.
        /// </summary>
        [Bindable(true), Category("Styles - Other"), Description("Path to CSS file with menu classes."), DefaultValue("")]
        public string CSSPath
        {
            get
            {
                string s = (string)ViewState["CSSPath"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["CSSPath"] = value;
            }
        }

        #endregion

        #region StyleFolder

        /// <summary>
        /// Gets or sets the folder containing the combined images and CSS for the menu.
        /// </summary>
        [Bindable(true), Category("Styles - Other"), Description("Path to folder with menu style."), DefaultValue("")]
        public string StyleFolder
        {
            get
            {
                string s = (string)ViewState["StyleFolder"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["StyleFolder"] = value;
            }
        }

        #endregion

        #region Speed

        /// <summary>
        /// Gets or sets the SlideMenu expand/collapse speed.
        /// </summary>
        [Bindable(true), Category("Behavior"), DefaultValue(10), Description("Expand/collapse speed.")]
        public int Speed
        {
            get
            {
                object o = ViewState["Speed"];
                return (o == null) ? 10 : (int)o;
            }
            set
            {
                if (value < 0)
                {
                    ViewState["Speed"] = 10;
                }
                else
                {
                    ViewState["Speed"] = value;
                }
            }
        }

        #endregion

        #region SelectedId

        /// <summary>
        /// Gets or sets the ID of the parent or child that would be selected on load.
        /// </summary>
        [Bindable(true), Category("Menu settings"), DefaultValue(""), Description("Parent or child ID, which to select on load.")]
        public string SelectedId
        {
            get
            {
                string s = (string)ViewState["SelectedId"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["SelectedId"] = value;
            }
        }

        #endregion

        #region KeepExpanded

        /// <summary>
        /// Specifies whether to keep the opened parent expanded when another parent is selected.
        /// </summary>
        [Bindable(true), Category("Behavior"), DefaultValue(false), Description("Specify to leave opened parent expanded when another parent is selected.")]
        public bool KeepExpanded
        {
            get { return ViewState["KeepExpanded"] != null && (bool)ViewState["KeepExpanded"]; }
            set { ViewState["KeepExpanded"] = value; }
        }

        #endregion

        #region XmlPath

        /// <summary>
        /// Gets or sets the path to an XML file with elements for SlideMenu.
        /// </summary>
        [Bindable(true), Category("Menu settings"), DefaultValue(""), Description("Path to XML file.")]
        public string XmlPath
        {
            get
            {
                string s = (string)ViewState["XmlPath"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["XmlPath"] = value;
            }
        }

        #endregion

        #region MinimumChildrenHeight

        /// <summary>
        /// Gets or sets the minimum height of the box containing the children.
        /// </summary>
        [Bindable(true), Category("Menu settings"), DefaultValue(0), Description("Minimum height for every children box.")]
        public int MinimumChildrenHeight
        {
            get { return (ViewState["MinimumChildrenHeight"] != null) ? (int)ViewState["MinimumChildrenHeight"] : 0; }
            set { ViewState["MinimumChildrenHeight"] = value; }
        }

        #endregion

        #region Height

        /// <summary>
        /// Gets or sets the height of the box containing the children.
        /// </summary>
        [Bindable(true), Category("Menu settings"), DefaultValue(100), Description("Height for every children box.")]
        public int Height
        {
            get { return (ViewState["Height"] != null) ? (int)ViewState["Height"] : 100; }
            set { ViewState["Height"] = value; }
        }

        #endregion

        #region UrlTarget

        /// <summary>
        /// Gets or sets the target frame for all URLs. This property can be overriden by specifying UrlTarget in SlideMenuItem level.
        /// </summary>
        [Bindable(true), Category("Menu settings"), DefaultValue(""), Description("Name of target frame for URLs.")]
        public string UrlTarget
        {
            get
            {
                string s = (string)ViewState["UrlTarget"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["UrlTarget"] = value;
            }
        }

        #endregion

        #region ImageLongDescription

        /// <summary>
        /// Gets or sets the longdesc property for all the menu images.
        /// </summary>
        [Bindable(true), Category("Menu settings"), DefaultValue(""), Description("Long description for all menu images.")]
        public string ImageLongDescription
        {
            get
            {
                string s = (string)ViewState["ImageLongDescription"];
                return (s == null) ? String.Empty : s;
            }
            set
            {
                ViewState["ImageLongDescription"] = value;
            }
        }

        #endregion

        #region AutoQueryString

        /// <summary>
        /// Gets or sets the option to automatically assign query string with ID to every URL.
        /// </summary>
        [Bindable(true), Category("Menu settings"), Description("Automatically assign query string with ID to every URL.")]
        public bool AutoQueryString
        {
            get { return ViewState["AutoQueryString"] != null && (bool)ViewState["AutoQueryString"]; }
            set { ViewState["AutoQueryString"] = value; }
        }

        #endregion

        #region AutoPostBack

        /// <summary>
        /// Specifies if to automatically post back when child is selected.
        /// </summary>
        [Bindable(true), Category("Menu settings"), Description("Automatically post back when child is selected.")]
        public bool AutoPostBack
        {
            get { return ViewState["AutoPostBack"] != null && (bool)ViewState["AutoPostBack"]; }
            set { ViewState["AutoPostBack"] = value; }
        }

        #endregion

        #region AllExpanded

        /// <summary>
        /// Get or set whether to render the menu with all items expanded
        /// </summary>
        [Bindable(true), Category("Menu settings"), Description("When true, menu renders with all items expanded.")]
        public bool AllExpanded
        {
            get { return ViewState["AllExpanded"] != null && (bool)ViewState["AllExpanded"]; }
            set { ViewState["AllExpanded"] = value; }
        }

        #endregion

        #endregion

        #region SlideMenu Methods

        #region addParent

        /// <summary>
        /// Adds parent with specified Target URL.
        /// </summary>
        /// <param name="id">Parent ID</param>
        /// <param name="atId">ID of the parent/child to insert the new parent next to.</param>
        /// <param name="innerHtml">Text inside parent</param>
        /// <param name="url">Target URL</param>
        /// <param name="onClientClick">Javascript code, which to execute when the parent is clicked.</param>
        /// <param name="urlTitle">title attribute for the link of the item</param>
        /// <param name="urlTarget">Target window for URL</param>
        /// If <paramref name="atId"/> is null or empty, parent is added at the end of the collection
        public void AddParentAt(string id, string atId, string innerHtml, string url, string onClientClick, string urlTitle, string urlTarget)
        {
            if (id == null || id == String.Empty)
                throw new Exception("obout Slide Menu AddParentAt: ID is not set.");

            Parent p = new Parent();

            p.ID = id;
            p.InnerHtml = innerHtml;
            p.Url = url;
            p.OnClientClick = (onClientClick == null) ? String.Empty : onClientClick;
            p.UrlTitle = urlTitle;
            p.UrlTarget = urlTarget;

            MenuItems.InsertItemAt(atId, p);
        }

        /// <summary>
        /// Adds parent with specified Target URL.
        /// </summary>
        /// <param name="id">Parent ID</param>
        /// <param name="atId">ID of the parent/child to insert the new parent next to.</param>
        /// <param name="innerHtml">Text inside parent</param>
        /// <param name="url">Target URL</param>
        /// <param name="onClientClick">Javascript code, which to execute when the parent is clicked.</param>
        /// <param name="urlTitle">title attribute for the link of the item</param>
        /// If <paramref name="atId"/> is null or empty, parent is added at the end of the collection
        public void AddParentAt(string id, string atId, string innerHtml, string url, string onClientClick, string urlTitle)
        {
            this.AddParentAt(id, atId, innerHtml, url, onClientClick, urlTitle, null);
        }

        /// <summary>
        /// Adds parent with specified Target URL.
        /// </summary>
        /// <param name="id">Parent ID</param>
        /// <param name="innerHtml">Text inside parent</param>
        /// <param name="url">Target URL</param>
        /// <param name="onClientClick">Javascript code, which to execute when the parent is clicked.</param>
        /// <param name="urlTitle">title attribute for the link of the item</param>
        /// <param name="urlTarget">Target window for URL</param>
        public void AddParent(string id, string innerHtml, string url, string onClientClick, string urlTitle, string urlTarget)
        {
            if (id == null || id == String.Empty)
                throw new Exception("obout SlideMenu AddParent: ID is not set.");

            Parent p = new Parent();

            p.ID = id;
            p.InnerHtml = innerHtml;
            p.Url = url;
            p.OnClientClick = (onClientClick == null) ? String.Empty : onClientClick;
            p.UrlTitle = urlTitle;
            p.UrlTarget = urlTarget;

            MenuItems.Add(p);
        }

        /// <summary>
        /// Adds parent with specified Target URL.
        /// </summary>
        /// <param name="id">Parent ID</param>
        /// <param name="innerHtml">Text inside parent</param>
        /// <param name="url">Target URL</param>
        /// <param name="onClientClick">Javascript code, which to execute when the parent is clicked.</param>
        /// <param name="urlTitle">title attribute for the link of the item</param>
        public void AddParent(string id, string innerHtml, string url, string onClientClick, string urlTitle)
        {
            AddParent(id, innerHtml, url, onClientClick, urlTitle, null);
        }

        /// <summary>
        /// Adds parent with specified Target URL.
        /// </summary>
        /// <param name="id">Parent ID</param>
        /// <param name="innerHtml">Text inside parent</param>
        /// <param name="url">Target URL</param>
        /// <param name="onClientClick">Javascript code, which to execute when the parent is clicked.</param>
        public void AddParent(string id, string innerHtml, string url, string onClientClick)
        {
            AddParent(id, innerHtml, url, onClientClick, null, null);
        }

        /// <summary>
        /// Adds parent with specified Target URL.
        /// </summary>
        /// <param name="id">Parent ID</param>
        /// <param name="innerHtml">Text inside parent</param>
        /// <param name="url">Target URL</param>
        public void AddParent(string id, string innerHtml, string url)
        {
            AddParent(id, innerHtml, url, null, null, null);
        }

        /// <summary>
        /// Adds parent item.
        /// </summary>
        /// <param name="id">Parent id.</param>
        /// <param name="innerHtml">Text inside parent.</param>
        public void AddParent(string id, string innerHtml)
        {
            AddParent(id, innerHtml, null, null, null, null);
        }

        #endregion

        #region AddChild

        /// <summary>
        /// Adds child that opens Target URL on click.
        /// </summary>
        /// <param name="id">Child ID</param>
        /// <param name="atId">ID of the parent/child to insert the new child at.</param>
        /// <param name="innerHtml">Text inside child</param>
        /// <param name="url">Target URL</param>
        /// <param name="onClientClick">Javascript code, which to execute when the child is clicked.</param>
        /// <param name="urlTitle">title attribute for the link of the item</param>
        /// <param name="urlTarget">Target window for URL</param>
        /// If <paramref name="atId"/> is null or empty, child is added at the end of the collection
        public void AddChildAt(string id, string atId, string innerHtml, string url, string onClientClick, string urlTitle, string urlTarget)
        {
            if (id == null || id == String.Empty)
                throw new Exception("obout SlideMenu AddChild: ID is not set.");

            Child c = new Child();

            c.ID = id;
            c.InnerHtml = innerHtml;
            c.Url = url;
            c.OnClientClick = (onClientClick == null) ? String.Empty : onClientClick;
            c.UrlTitle = urlTitle;
            c.UrlTarget = urlTarget;

            MenuItems.InsertItemAt(atId, c);
        }

        /// <summary>
        /// Adds child that opens Target URL on click.
        /// </summary>
        /// <param name="id">Child ID</param>
        /// <param name="atId">ID of the parent/child to insert the new child at.</param>
        /// <param name="innerHtml">Text inside child</param>
        /// <param name="url">Target URL</param>
        /// <param name="onClientClick">Javascript code, which to execute when the child is clicked.</param>
        /// <param name="urlTitle">title attribute for the link of the item</param>
        /// If <paramref name="atId"/> is null or empty, child is added at the end of the collection
        public void AddChildAt(string id, string atId, string innerHtml, string url, string onClientClick, string urlTitle)
        {
            this.AddChildAt(id, atId, innerHtml, url, onClientClick, urlTitle, null);
        }

        /// <summary>
        /// Adds child that opens Target URL on click.
        /// </summary>
        /// <param name="id">Child ID</param>
        /// <param name="innerHtml">Text inside child</param>
        /// <param name="url">Target URL</param>
        /// <param name="onClientClick">Javascript code, which to execute when the child is clicked.</param>
        /// <param name="urlTitle">title attribute for the link of the item</param>
        /// <param name="urlTarget">Target window for URL</param>
        public void AddChild(string id, string innerHtml, string url, string onClientClick, string urlTitle, string urlTarget)
        {
            if (id == null || id == String.Empty)
                throw new Exception("obout SlideMenu AddChild: ID is not set.");

            Child c = new Child();

            c.ID = id;
            c.InnerHtml = innerHtml;
            c.Url = url;
            c.OnClientClick = (onClientClick == null) ? String.Empty : onClientClick;
            c.UrlTitle = urlTitle;
            c.UrlTarget = urlTarget;

            MenuItems.Add(c);
        }

        /// <summary>
        /// Adds child that opens Target URL on click.
        /// </summary>
        /// <param name="id">Child ID</param>
        /// <param name="innerHtml">Text inside child</param>
        /// <param name="url">Target URL</param>
        /// <param name="onClientClick">Javascript code, which to execute when the child is clicked.</param>
        /// <param name="urlTitle">title attribute for the link of the item</param>
        public void AddChild(string id, string innerHtml, string url, string onClientClick, string urlTitle)
        {
            AddChild(id, innerHtml, url, onClientClick, urlTitle, null);
        }

        /// <summary>
        /// Adds child that opens Target URL on click.
        /// </summary>
        /// <param name="id">Child ID</param>
        /// <param name="innerHtml">Text inside child</param>
        /// <param name="url">Target URL</param>
        /// <param name="onClientClick">Javascript code, which to execute when the child is clicked.</param>
        public void AddChild(string id, string innerHtml, string url, string onClientClick)
        {
            AddChild(id, innerHtml, url, onClientClick, null, null);
        }

        /// <summary>
        /// Adds child that opens Target URL on click.
        /// </summary>
        /// <param name="id">Child ID</param>
        /// <param name="innerHtml">Text inside child</param>
        /// <param name="url">Target URL</param>
        public void AddChild(string id, string innerHtml, string url)
        {
            AddChild(id, innerHtml, url, null, null, null);
        }

        /// <summary>
        /// Adds child item.
        /// </summary>
        /// <param name="id">Child id.</param>
        /// <param name="innerHtml">Text inside child.</param>
        public void AddChild(string id, string innerHtml)
        {
            AddChild(id, innerHtml, null, null, null, null);
        }

        #endregion

        #region Clear

        /// <summary>
        /// Clears the SlideMenuItems collection and removes all the parents and children from the menu
        /// </summary>
        public void Clear()
        {
            ViewState["MenuItems"] = null;
            MenuItems.Clear();
        }

        #endregion

        #region LoadXml

        private void LoadXml()
        {
            string attribute;
            bool innerHtmlPresent = false;
            SlideMenuItem smi;
            XmlTextReader reader = null;

            try
            {

                // loads XML file
                reader = new XmlTextReader(Page.MapPath(XmlPath));
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.ToLower() == "slidemenu")
                        break;
                }

                // no SlideMenu node found
                if (reader.EOF == true)
                {
                    reader.Close();
                    throw new Exception("obout SlideMenu XML error: Could not find <SlideMenu> node");
                }

                // reads <SlideMenu ...> attributes
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "id":
                            ID = reader.Value;
                            break;
                        case "selectedid":
                            SelectedId = reader.Value;
                            break;
                        case "speed":
                            Speed = XmlConvert.ToInt32(reader.Value);
                            break;
                        case "keepexpanded":
                            KeepExpanded = XmlConvert.ToBoolean(reader.Value);
                            break;
                        case "cssparent":
                            CSSParent = reader.Value;
                            break;
                        case "cssparentover":
                            CSSParentOver = reader.Value;
                            break;
                        case "cssparentselected":
                            CSSParentSelected = reader.Value;
                            break;
                        case "csschild":
                            CSSChild = reader.Value;
                            break;
                        case "csschildover":
                            CSSChildOver = reader.Value;
                            break;
                        case "csschildselected":
                            CSSChildSelected = reader.Value;
                            break;
                        case "cssmenu":
                            CSSMenu = reader.Value;
                            break;
                        case "csschildrenbox":
                            CSSChildrenBox = reader.Value;
                            break;
                        case "imageparent":
                            ImageParent = reader.Value;
                            break;
                        case "imageparentover":
                            ImageParentOver = reader.Value;
                            break;
                        case "imageparentselected":
                            ImageParentSelected = reader.Value;
                            break;
                        case "imagechild":
                            ImageChild = reader.Value;
                            break;
                        case "imagechildover":
                            ImageChildOver = reader.Value;
                            break;
                        case "imagechildselected":
                            ImageChildSelected = reader.Value;
                            break;
                        case "cssimageparent":
                            CSSImageParent = reader.Value;
                            break;
                        case "cssimagechild":
                            CSSImageChild = reader.Value;
                            break;
                        case "minimumchildrenheight":
                            MinimumChildrenHeight = int.Parse(reader.Value);
                            break;
                        case "height":
                            Height = int.Parse(reader.Value);
                            break;
                        case "urltarget":
                            UrlTarget = reader.Value;
                            break;
                        case "csspath":
                            CSSPath = reader.Value;
                            break;
                        case "autoquerystring":
                            AutoQueryString = XmlConvert.ToBoolean(reader.Value);
                            break;
                        case "stylefolder":
                            StyleFolder = reader.Value;
                            break;
                        case "imagelongdescription":
                            ImageLongDescription = reader.Value;
                            break;
                        case "allexpanded":
                            AllExpanded = XmlConvert.ToBoolean(reader.Value);
                            break;
                    }
                }

                // reads <Children> (and navigates over insignificant whitespaces)
                do
                {
                    reader.Read();
                    if (reader.EOF == true)
                    {
                        reader.Close();
                        return;
                    }
                } while (reader.NodeType != XmlNodeType.Element);

                attribute = reader.Name.ToLower();

                while (attribute == "parent" || attribute == "child")
                {
                    if (attribute == "parent")
                    {
                        smi = new Parent();
                    }
                    else
                    {
                        smi = new Child();
                    }

                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.Name.ToLower())
                        {
                            case "url":
                                smi.Url = reader.Value;
                                break;
                            case "id":
                                smi.ID = reader.Value;
                                break;
                            case "innerhtml":
                                smi.InnerHtml = reader.Value;
                                innerHtmlPresent = true;
                                break;
                            case "onclientclick":
                                smi.OnClientClick = reader.Value;
                                break;
                            case "urltarget":
                                smi.UrlTarget = reader.Value;
                                break;
                            case "urltitle":
                                smi.UrlTitle = reader.Value;
                                break;
                        }
                    }

                    reader.MoveToElement();
                    if (!innerHtmlPresent)
                    {
                        smi.InnerHtml = reader.ReadInnerXml();
                    }
                    else
                    {
                        reader.Read();
                    }

                    innerHtmlPresent = false;
                    MenuItems.Add(smi);

                    // if all elements are not children of .. skip them
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        do { } while (reader.Read() && reader.NodeType != XmlNodeType.Element);
                    }

                    attribute = reader.Name.ToLower();
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        #endregion

        #region CreateChildControls

        /// <summary>
        /// Initializes children controls.
        /// </summary>
        protected override void CreateChildControls()
        {
            if (XmlPath != String.Empty && ViewState["MenuItems"] == null)
            {
                LoadXml();
            }

            foreach (SlideMenuItem ci in MenuItems)
            {
                this.Controls.Add(ci);
            }

            base.CreateChildControls();
        }

        #endregion

        #region OnInit
        protected override void OnInit(EventArgs e)
        {
            if (_items != null)
            {
                EnsureChildControls();
            }
            base.OnInit(e);
        }

        #endregion

        #region serializeCollection

        private void serializeCollection()
        {
            XmlDocument xdoc = new XmlDocument();
            XmlElement xel;
            XmlNode root = xdoc.CreateNode(XmlNodeType.Element, "slidemenu", "");

            foreach (SlideMenuItem smi in MenuItems)
            {
                if (smi._itemType == SlideMenuItemType.Parent)
                {
                    xel = xdoc.CreateElement("parent");
                }
                else
                {
                    xel = xdoc.CreateElement("child");
                }

                xel.SetAttribute("id", smi.ID);
                xel.SetAttribute("url", smi.Url);
                xel.SetAttribute("urltarget", smi.UrlTarget);
                xel.SetAttribute("onclientclick", smi.OnClientClick);
                xel.SetAttribute("urltitle", smi.UrlTitle);
                xel.InnerText = smi.InnerHtml;

                root.AppendChild(xel);
            }

            xdoc.AppendChild(root);
            ViewState["MenuItems"] = xdoc.OuterXml;
        }

        #endregion

        #region deserializeCollection

        private void deserializeCollection()
        {
            if (ViewState["MenuItems"] != null && _items == null)
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml((string)ViewState["MenuItems"]);

                if (xdoc.DocumentElement.HasChildNodes)
                {
                    XmlNodeList items = xdoc.DocumentElement.ChildNodes;

                    SlideMenuItem smi;

                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].Name == "parent")
                        {
                            smi = new Parent();
                        }
                        else
                        {
                            smi = new Child();
                        }

                        smi.ID = items[i].Attributes.GetNamedItem("id").Value;
                        smi.Url = items[i].Attributes.GetNamedItem("url").Value;
                        smi.UrlTarget = items[i].Attributes.GetNamedItem("urltarget").Value;
                        smi.OnClientClick = items[i].Attributes.GetNamedItem("onclientclick").Value;
                        smi.UrlTitle = items[i].Attributes.GetNamedItem("urltitle").Value;
                        smi.InnerHtml = items[i].InnerText;

                        MenuItems.Add(smi);
                    }
                }
            }
        }

        #endregion

        #region CheckAjaxPageInheritance

        private bool CheckAjaxPageInheritance()
        {

            // go through all inheritance levels - check the Type and the Assembly
            Type baseType = Page.GetType().BaseType;
            while (baseType != null)
            {
                if (baseType.ToString() == "DrameTec.alriLia")
                {
                    return true;
                }
                try
                {
                    // get the next BaseType
                    baseType = baseType.BaseType;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        #endregion

        #region OnPreRender

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // needed for postbacks
            Page.ClientScript.RegisterHiddenField("h_" + getMenuId(), "");
            Page.ClientScript.RegisterHiddenField("h_" + getMenuId() + "scroll", "");
            Page.RegisterRequiresPostBack(this);

        }

        #endregion

        #region Render

        /// <summary>
        /// Renders control.
        /// </summary>
        /// <param name="output">HtmlTextWriter object used to render the control.</param>
        protected override void Render(HtmlTextWriter output)
        {
            string renderMe = "";

            bool formPresent = true;

            myScriptManager = new ScriptManagerHelper(this);
            try
            {
                Page.VerifyRenderingInServerForm(this);
            }
            catch
            {
                formPresent = false;
            }

            if (AllExpanded == true)
            {
                KeepExpanded = true;
            }

            string underscoreTree = null;
            bool parentPresent = false;

            string i_mParent = "\"SMParent\"";
            string i_mParentOver = "\"SMParentOver\"";
            string i_mParentSelected = "\"SMParentSelected\"";
            string i_mChild = "\"SMChild\"";
            string i_mChildOver = "\"SMChildOver\"";
            string i_mChildSelected = "\"SMChildSelected\"";
            string i_mMenu = "\"SMMenu\"";
            string i_mChildrenBox = "\"SMChildrenBox\"";
            string i_mImgParent = String.Empty;
            string i_mImgParentOver = String.Empty;
            string i_mImgParentSelected = String.Empty;
            string i_mImgChild = String.Empty;
            string i_mImgChildOver = String.Empty;
            string i_mImgChildSelected = String.Empty;
            string i_mImgMImgParent = "\"SMImageParent\"";
            string i_mImgMImgChild = "\"SMImageChild\"";
            string _cssPath;
            bool defaultCSS = false;

            #region Classes & CSSFile & IconsFolder

            if (StyleFolder != String.Empty)
            {
                i_mImgParent = "\"" + StyleFolder + "/" + "parent.gif" + "\"";
                i_mImgParentOver = "\"" + StyleFolder + "/" + "parentover.gif" + "\"";
                i_mImgParentSelected = "\"" + StyleFolder + "/" + "parentselected.gif" + "\"";
                i_mImgChild = "\"" + StyleFolder + "/" + "child.gif" + "\"";
                i_mImgChildOver = "\"" + StyleFolder + "/" + "childover.gif" + "\"";
                i_mImgChildSelected = "\"" + StyleFolder + "/" + "childselected.gif" + "\"";
                CSSPath = StyleFolder + "/" + "style.css";
            }

            string rSelectedId = SelectedId;

            if (rSelectedId == String.Empty)
            {
                rSelectedId = "null";
            }
            else
            {
                rSelectedId = "\"" + encodeJsString(rSelectedId) + "\"";
            }

            string attr;

            if (CSSPath != String.Empty)
            {
                attr = (string)ViewState["CSSParent"];
                i_mParent = (attr == null) ? i_mParent : "\"" + attr + "\"";
                attr = (string)ViewState["CSSParentOver"];
                i_mParentOver = (attr == null) ? i_mParentOver : "\"" + attr + "\"";
                attr = (string)ViewState["CSSParentSelected"];
                i_mParentSelected = (attr == null) ? i_mParentSelected : "\"" + attr + "\"";
                attr = (string)ViewState["CSSChild"];
                i_mChild = (attr == null) ? i_mChild : "\"" + attr + "\"";
                attr = (string)ViewState["CSSChildOver"];
                i_mChildOver = (attr == null) ? i_mChildOver : "\"" + attr + "\"";
                attr = (string)ViewState["CSSChildSelected"];
                i_mChildSelected = (attr == null) ? i_mChildSelected : "\"" + attr + "\"";
                attr = (string)ViewState["CSSMenu"];
                i_mMenu = (attr == null) ? i_mMenu : "\"" + attr + "\"";
                attr = (string)ViewState["CSSChildrenBox"];
                i_mChildrenBox = (attr == null) ? i_mChildrenBox : "\"" + attr + "\"";
                attr = (string)ViewState["CSSImageParent"];
                i_mImgMImgParent = (attr == null) ? i_mImgMImgParent : "\"" + attr + "\"";
                attr = (string)ViewState["CSSImageChild"];
                i_mImgMImgChild = (attr == null) ? i_mImgMImgChild : "\"" + attr + "\"";
            }
            else if (ViewState["CSSParent"] != null ||
                ViewState["CSSParentOver"] != null ||
                ViewState["CSSParentSelected"] != null ||
                ViewState["CSSChild"] != null ||
                ViewState["CSSChildOver"] != null ||
                ViewState["CSSChildSelected"] != null ||
                ViewState["CSSMenu"] != null ||
                ViewState["CSSChildrenBox"] != null ||
                ViewState["CSSImageParent"] != null ||
                ViewState["CSSImageChild"] != null)
            {
                attr = (string)ViewState["CSSParent"];
                i_mParent = (attr == null) ? "null" : "\"" + attr + "\"";
                attr = (string)ViewState["CSSParentOver"];
                i_mParentOver = (attr == null) ? "null" : "\"" + attr + "\"";
                attr = (string)ViewState["CSSParentSelected"];
                i_mParentSelected = (attr == null) ? "null" : "\"" + attr + "\"";
                attr = (string)ViewState["CSSChild"];
                i_mChild = (attr == null) ? "null" : "\"" + attr + "\"";
                attr = (string)ViewState["CSSChildOver"];
                i_mChildOver = (attr == null) ? "null" : "\"" + attr + "\"";
                attr = (string)ViewState["CSSChildSelected"];
                i_mChildSelected = (attr == null) ? "null" : "\"" + attr + "\"";
                attr = (string)ViewState["CSSMenu"];
                i_mMenu = (attr == null) ? "null" : "\"" + attr + "\"";
                attr = (string)ViewState["CSSChildrenBox"];
                i_mChildrenBox = (attr == null) ? "null" : "\"" + attr + "\"";
                attr = (string)ViewState["CSSImageParent"];
                i_mImgMImgParent = (attr == null) ? "null" : "\"" + attr + "\"";
                attr = (string)ViewState["CSSImageChild"];
                i_mImgMImgChild = (attr == null) ? "null" : "\"" + attr + "\"";
            }
            else //if none of the CSS* properties is set by the developer and CSSPath is not set either ->use Default CSS Style
            {
                defaultCSS = true; //remember to load the Default CSS later when the _cssPath is being rendered

            }

            attr = (string)ViewState["ImageParent"];
            i_mImgParent = (attr == null) ? (i_mImgParent == String.Empty) ? "null" : i_mImgParent : "\"" + attr + "\"";
            attr = (string)ViewState["ImageParentOver"];
            i_mImgParentOver = (attr == null) ? (i_mImgParentOver == String.Empty) ? "null" : i_mImgParentOver : "\"" + attr + "\"";
            attr = (string)ViewState["ImageParentSelected"];
            i_mImgParentSelected = (attr == null) ? (i_mImgParentSelected == String.Empty) ? "null" : i_mImgParentSelected : "\"" + attr + "\"";
            attr = (string)ViewState["ImageChild"];
            i_mImgChild = (attr == null) ? (i_mImgChild == String.Empty) ? "null" : i_mImgChild : "\"" + attr + "\"";
            attr = (string)ViewState["ImageChildOver"];
            i_mImgChildOver = (attr == null) ? (i_mImgChildOver == String.Empty) ? "null" : i_mImgChildOver : "\"" + attr + "\"";
            attr = (string)ViewState["ImageChildSelected"];
            i_mImgChildSelected = (attr == null) ? (i_mImgChildSelected == String.Empty) ? "null" : i_mImgChildSelected : "\"" + attr + "\"";

            #endregion

            #region Height, KeepExpanded ...

            int rHeight = Height;
            int rChildrenBoxMinimumHeight = MinimumChildrenHeight;
            string rKeepExpanded = ((ViewState["KeepExpanded"] != null) ? ((bool)ViewState["KeepExpanded"]).ToString() : "false");
            rKeepExpanded = (rKeepExpanded == "False" || rKeepExpanded == "false") ? "false" : "true";

            #endregion

            #region Clean Id, add SlideMenu

            string rId = getMenuId();

            // SlideMenu div
            renderMe = "";
            _cssPath = "";
            if (CSSPath != String.Empty)
            {
                _cssPath = CSSPath;
                _cssPath = _cssPath.Replace(@"\", "/");
                _cssPath = ResolveUrl(_cssPath);
            }
            else if (defaultCSS == true)
            {
                _cssPath = Page.ClientScript.GetWebResourceUrl(GetType(), "DrameTec.SlideMenu.styles.basic.style.css");
            }
            if (_cssPath != String.Empty) // (from CSSPath property)
            {
                // link CSSFile to <head>
                renderMe += "<link type =\"text/css\" href=\"" + _cssPath + "\" rel=\"StyleSheet\" media=\"all\"/>";
            }
            output.Write(renderMe);

            #endregion

            // MenuItems div start
            output.Write("<div id=\"" + rId + "\" style=\"visibility:hidden;\">");

            #region MenuItems div content (add SlideMenu children elements)

            foreach (SlideMenuItem item in MenuItems)
            {
                string i_mId = (item.ID == null || item.ID == String.Empty) ? item.ClientID : item.ID;

                #region Parent Item HTML

                if (item._itemType == SlideMenuItemType.Parent)
                {
                    //Fix for IE (It does not release the updated collapse height of the DIV that contains children, so next parent appears on different position, but has correct onclick and onmouseover functions.. so we close the child DIV and add another DIV with the same name - it works
                    if (parentPresent)
                    { output.Write("</div>"); }

                    output.Write("<div id=\"" + i_mId + "\"");
                    if (item.OnClientClick != String.Empty || item._eventCount > 0)
                    {
                        output.Write(" onclick=\"");
                        if (item.OnClientClick != String.Empty)
                        {
                            output.Write(item.OnClientClick);
                        }
                        if (item._eventCount > 0)
                        {
                            output.Write(Page.ClientScript.GetPostBackEventReference(item, i_mId));
                        }
                        output.Write("\"");
                    }
                    output.Write(">");

                    #region Parent Url

                    if (item.Url != String.Empty)
                    {
                        string[] urlPieces = item.Url.Split(new char[1] { '#' });

                        if (AutoQueryString)
                        {
                            if (item.Url.IndexOf('?') >= 0)
                            {
                                output.Write("<a href=\"" + urlPieces[0] + "&sm=" + i_mId + ((urlPieces.Length > 1) ? "#" + urlPieces[1] : "") + "\"");
                            }
                            else
                            {
                                output.Write("<a href=\"" + urlPieces[0] + "?sm=" + i_mId + ((urlPieces.Length > 1) ? "#" + urlPieces[1] : "") + "\"");
                            }
                        }
                        else
                        {
                            output.Write("<a href=\"" + item.Url + "\"");
                        }

                        

                        if (item.UrlTarget != String.Empty)
                        {
                            output.Write(" target=\"" + item.UrlTarget + "\"");
                        }
                        else if (UrlTarget != String.Empty)
                        {
                            output.Write(" target=\"" + UrlTarget + "\"");
                        }

                        if (item.UrlTitle != String.Empty)
                        {
                            output.Write(" title=\"" + item.UrlTitle + "\"");
                        }

                        output.Write("><div>");
                    }
                    else
                    {
                        output.Write("<a href=\"\" title=\"" + item.UrlTitle + "\"></a>");
                    }

                    #endregion
                    if (i_mImgParent != "null")
                    {
                        output.Write("<img id=\"__i" + i_mId + "\" " + ((ImageLongDescription == String.Empty) ? "" : "longdesc=\"" + ImageLongDescription + "\" ") + "/>");
                    }

                    // render items in case they have been created declaratively
                    item.RenderControl(output);

                    if (item.Url != String.Empty)
                    {
                        output.Write("</div></a>");
                    }
                    output.Write("</div>");

                    underscoreTree = i_mId;
                    parentPresent = false;
                }

                #endregion

                #region Child Item HTML

                else
                {
                    if (underscoreTree != null)
                        output.Write("<div id=\"__" + underscoreTree + "\">");

                    output.Write("<div id=\"" + i_mId + "\"");
                    if (AutoPostBack || (item.OnClientClick != String.Empty || item._eventCount > 0))
                    {
                        output.Write(" onclick=\"");
                        if (item.OnClientClick != String.Empty)
                        {
                            output.Write(item.OnClientClick);
                        }
                        if (AutoPostBack || item._eventCount > 0)
                        {
                            output.Write(Page.ClientScript.GetPostBackEventReference(item, i_mId));
                        }
                        output.Write("\"");
                    }

                    output.Write(">");

                    #region Child Url

                    if (item.Url != String.Empty)
                    {
                        string[] urlPieces = item.Url.Split(new char[1] { '#' });

                        if (AutoQueryString)
                        {
                            if (item.Url.IndexOf('?') >= 0)
                            {
                                output.Write("<a href=\"" + urlPieces[0] + "&sm=" + i_mId + ((urlPieces.Length > 1) ? "#" + urlPieces[1] : "") + "\"");
                            }
                            else
                            {
                                output.Write("<a href=\"" + urlPieces[0] + "?sm=" + i_mId + ((urlPieces.Length > 1) ? "#" + urlPieces[1] : "") + "\"");
                            }
                        }
                        else
                        {
                            output.Write("<a href=\"" + item.Url + "\"");
                        }

                        

                        if (item.UrlTarget != String.Empty)
                        {
                            output.Write(" target=\"" + item.UrlTarget + "\"");
                        }
                        else if (UrlTarget != String.Empty)
                        {
                            output.Write(" target=\"" + UrlTarget + "\"");
                        }

                        if (item.UrlTitle != String.Empty)
                        {
                            output.Write(" title=\"" + item.UrlTitle + "\"");
                        }

                        output.Write("><div>");
                    }

                    #endregion

                    if (i_mImgChild != "null")
                    {
                        output.Write("<img id=\"__i" + i_mId + "\" " + ((ImageLongDescription == String.Empty) ? "" : "longdesc=\"" + ImageLongDescription + "\" ") + "/>");
                    }

                    // render items in case they have been created declaratively
                    item.RenderControl(output);

                    if (item.Url != String.Empty)
                    {
                        output.Write("</div></a>");
                    }
                    output.Write("</div>");

                    underscoreTree = null;
                    parentPresent = true;
                }

                #endregion
            }

            //Fix for IE (It does not release the updated collapse height of the DIV that contains children, so next parent appears on different position, but has correct onclick and onmouseover functions.. so we close the child DIV and add another DIV with the same name - it works
            if (parentPresent)
            { output.Write("</div>"); }


            #endregion

            // MenuItems div end
            output.Write("</div>");

            #region Register JavaScript

            renderMe = "";

            {
                string scriptFile = Page.ClientScript.GetWebResourceUrl(GetType(), "DrameTec.SlideMenu.script.SlideMenu.js");
                // Mono's ScriptManager reads the scripts it registers as XML: the src is attribute-encoded, the loops of f_ avoid "<" and ">".
                // In an UpdatePanel's partial update only scripts handed to the ScriptManager run, on an alriLia page too.
                renderMe += "<script type=\"text/javascript\" src=\"" + HttpUtility.HtmlAttributeEncode(scriptFile) + "\"></script>";
                if (formPresent && (!CheckAjaxPageInheritance() || myScriptManager.IsInAsyncCallback))
                {
                    myScriptManager.RegisterStartupScript(this, scriptFile, renderMe, false);
                }
                else
                {
                    output.Write(renderMe);
                }

                renderMe = "";
                renderMe += "<script type=\"text/javascript\">";

                renderMe += "try {var oboutSM" + rId + " = new SlideMenu(\"" + rId + "\", " + rSelectedId + ", " + Speed + ", " + rKeepExpanded + ", " + i_mParent + ", " + i_mParentOver + ", " + i_mParentSelected + ", " + i_mChild + ", " + i_mChildOver + ", " + i_mChildSelected + ", " + i_mMenu + ", " + i_mChildrenBox + ", " + i_mImgParent + ", " + i_mImgParentOver + ", " + i_mImgParentSelected + ", " + i_mImgChild + ", " + i_mImgChildOver + ", " + i_mImgChildSelected + ", " + i_mImgMImgParent + ", " + i_mImgMImgChild + ", " + rHeight + ", " + rChildrenBoxMinimumHeight + ", " + ((ViewState["scrollPosition"] == null) ? "null" : (string)ViewState["scrollPosition"]) + ", " + ((AllExpanded == true) ? "true" : "false") + ");";
                renderMe += "} catch(e) {";
                renderMe += "}";

                renderMe += "function f_" + rId + "() {";
                renderMe += "var i, j, o, oc, ob;";
                renderMe += "o = document.getElementById(\"" + rId + "\");";
                renderMe += "for(i = 0; i != o.childNodes.length; i++) {";
                renderMe += "oc = o.childNodes[i];";
                renderMe += "if(oc.id.substring(0, 2) != \"__\") {";
                renderMe += "oc.onmouseover = function() {oboutSM" + rId + ".mouseOverOutSelected(this.id, 1, true);};";
                renderMe += "oc.onmouseout = function() {oboutSM" + rId + ".mouseOverOutSelected(this.id, 0, true);};";
                renderMe += "if(oc.onclick) {";
                renderMe += "oboutSM" + rId + ".addFunction(oc.onclick, oc.id);";
                renderMe += "oc.onclick = function() {oboutSM" + rId + ".parentClick(this.id); oboutSM" + rId + ".getFunction(this.id)();};";
                renderMe += "oc.firstChild.onclick = function() {oboutSM" + rId + ".parentClick(this.parentElement.id); oboutSM" + rId + ".getFunction(this.parentElement.id)();};";
                renderMe += "}";
                renderMe += "else {";
                renderMe += "oc.onclick = function() {oboutSM" + rId + ".parentClick(this.id);};";
                renderMe += "oc.firstChild.onclick = function() {oboutSM" + rId + ".parentClick(this.parentElement.id);};";
                renderMe += "}";
                renderMe += "} else ";
                renderMe += "for(j = 0; j != oc.childNodes.length; j++) {";
                renderMe += "ob = oc.childNodes[j];";
                renderMe += "ob.onmouseover = function() {oboutSM" + rId + ".mouseOverOutSelected(this.id, 4, true);};";
                renderMe += "ob.onmouseout = function() {oboutSM" + rId + ".mouseOverOutSelected(this.id, 3, true);};";
                renderMe += "if(ob.onclick) {";
                renderMe += "oboutSM" + rId + ".addFunction(ob.onclick, ob.id);";
                renderMe += "ob.onclick = function() {oboutSM" + rId + ".saveHidden(this.id); oboutSM" + rId + ".getFunction(this.id)();};";
                renderMe += "}";
                renderMe += "else ";
                renderMe += "ob.onclick = function() {oboutSM" + rId + ".saveHidden(this.id);};";
                renderMe += "}";
                renderMe += "}";
                renderMe += "oboutSM" + rId + ".buildMenu();"; // attach event handlers and create elements
                renderMe += "}";

                if (myScriptManager.isAjax || CheckAjaxPageInheritance())
                {
                    renderMe += "f_" + rId + "();";
                    if (Height <= 0)
                    {
                        renderMe += "oboutSM" + rId + ".collapseAll();";
                    }
                }
                else
                {
                    renderMe += "oboutSM" + rId + ".SafeAddOnload(f_" + rId + ", oboutSM" + rId + ");";

                    if (Height <= 0)
                    {
                        renderMe += "oboutSM" + rId + ".SafeAddOnload(function() {oboutSM" + rId + ".collapseAll()}, oboutSM" + rId + ");";
                    }
                }

                if (Page.Request.UserAgent != null && Page.Request.UserAgent.IndexOf("MSIE") != -1 && myScriptManager.isAjax)
                {
                    renderMe += "if (document.getElementById('" + ID + "_css')!=null)";
                    renderMe += "{";
                    renderMe += "document.getElementById('" + ID + "_css').href='" + _cssPath + "';";
                    renderMe += "}";
                    renderMe += "else";
                    renderMe += "{";
                    renderMe += " var lt = document.createElement('link');";
                    renderMe += "lt.href = '" + _cssPath + "';";
                    renderMe += "lt.type = 'text/css';";
                    renderMe += "lt.media = 'all';";
                    renderMe += "lt.rel = 'StyleSheet';";
                    renderMe += "document.body.insertBefore(lt, document.body.firstChild);";
                    renderMe += "}";
                }
                renderMe += "</script>";

                if (formPresent && (!CheckAjaxPageInheritance() || myScriptManager.IsInAsyncCallback))
                {
                    myScriptManager.RegisterStartupScript(this, ClientID, renderMe, false);
                }
                else
                {
                    output.Write(renderMe);
                }
                output.Write("\n\n<!--   drametec SlideMenu version " + versionNumber + "  http://www.menu-vendor.example   -->\n\n");
            }

            #endregion
        }

        #endregion 

        #region getMenuId

        private string getMenuId()
        {
            if (ID != null && ID != String.Empty)
            {
                return ID;
            }
            else
            {
                return ClientID;
            }
        }

        #endregion

        #region encodeJsString

        private static string encodeJsString(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '\\' || c == '"' || c == '\'' || c == '<' || c == '>' || c == '&' || c < ' ' || c == '\u2028' || c == '\u2029')
                {
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        #endregion

        #endregion

        #region IPostBackDataHandler

        public void RaisePostDataChangedEvent()
        {
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string s = postCollection["h_" + getMenuId()];

            if (s == String.Empty)
            {
                return false;
            }

            if (s == "-1")
            {
                SelectedId = String.Empty;
                return true;
            }

            SelectedId = s;

            return true;
        }

        #endregion

        #region ViewState

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);

            // deserialize MenuItems collection
            deserializeCollection();
        }

        protected override object SaveViewState()
        {
            // serialize MenuItems collection
            serializeCollection();

            return base.SaveViewState();
        }

        #endregion

    }
}
