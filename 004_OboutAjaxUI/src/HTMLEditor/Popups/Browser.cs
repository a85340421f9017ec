/*
 * Builds the body of a browse popup: a tree of folders and files read from one or more XML
 * sources, plus a script block that lists the details of each selectable node in a client-side
 * BrowseInformation array. OnFly picks either the ASP.NET TreeView or the Obout Tree according to
 * UseOboutTree and reads every reader from XmlTextReaderObject element by element. Open root and
 * section nodes are kept on a stack, so each child attaches to the nearest open parent. Each
 * recorded node gets the value node{n}, where n is its position in BrowseInformation, and its
 * icons come from TreeFeatures. Five hidden inputs are added to the popup content and registered
 * under the same names the script entries carry: url, tooltip, width, height and info.
 */
using System;
using System.Web.UI.WebControls;
using Obout.Ajax.UI.HTMLEditor.Popups;
using Obout.Ajax.UI.HTMLEditor;
using System.Web.UI;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using Obout.Ajax.UI.TreeView;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;
using System.Collections;
using System.Collections.Generic;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Abstact base class for browsers
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.Browser", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [TypeConverter(typeof(OboutInnerPropertyConverter))]
    public abstract class Browser : ContentOnFly
    {
        protected Browser()
        {
        }

        #region abstract

        /// <summary>
        /// Supplied by derived classes; it is read once and cached by the private XmlTextReader
        /// property, which OnFly iterates and closes.
        /// </summary>
        protected abstract XmlTextReader[] XmlTextReaderObject
        {
            get;
        }

        #endregion

        /// <summary>
        /// These hidden inputs are appended to Content by OkCancelFillContent and registered by
        /// DescribeComponent as the client fields url, tooltip, width, height and info.
        /// </summary>
        private HtmlInputHidden _url = new HtmlInputHidden();
        private HtmlInputHidden _tooltip = new HtmlInputHidden();
        private HtmlInputHidden _width = new HtmlInputHidden();
        private HtmlInputHidden _height = new HtmlInputHidden();
        private HtmlInputHidden _info = new HtmlInputHidden();

        /// <summary>
        /// Holds the page passed to the most recent OnFly call; it is null until OnFly has run.
        /// </summary>
        protected Page OnFlyPage
        {
            get { return _onFlyPage; }
        }

        protected override string DefaultTitle
        {
            get
            {
                return "Browse";
            }
        }

        XmlTextReader[] _XmlTextReader;
        Page _onFlyPage;

        /// <summary>
        /// Reads XmlTextReaderObject only on first access and keeps the array, so the parsing loop
        /// and the finally block in OnFly work on the same readers even if the derived property
        /// builds new ones on each read.
        /// </summary>
        XmlTextReader[] XmlTextReader
        {
            get
            {
                if (_XmlTextReader == null)
                {
                    _XmlTextReader = XmlTextReaderObject;
                }
                return _XmlTextReader;
            }
        }

        TreeFeatures _TreeFeatures;
        /// <summary>
        /// Created on first read; OnFly and the image helpers take LeafImages, RootImageUrl and
        /// FolderImageUrl from it.
        /// </summary>
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [Description("Instance of the class with additional properties for the Tree control used in the Browser class.")]
        public virtual TreeFeatures TreeFeatures
        {
            get
            {
                if (_TreeFeatures == null)
                {
                    _TreeFeatures = new TreeFeatures();
                }
                return _TreeFeatures;
            }
        }

        System.Web.UI.WebControls.TreeView _TreeView;
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Standard ASP.NET TreeView control, 'null' if UseOboutTree is set to 'true'.")]
        [Bindable(true)]
        [NotifyParentProperty(true)]
        public virtual System.Web.UI.WebControls.TreeView TreeView
        {
            get
            {
                // Returns null whenever UseOboutTree is true, so OnFly sees exactly one non-null
                // tree; the styled instance is built on the first read that needs it and is kept
                // afterwards.
                if (UseOboutTree)
                {
                    return null;
                }
                if (_TreeView == null)
                {
                    _TreeView = new System.Web.UI.WebControls.TreeView();
                    _TreeView.LeafNodeStyle.ForeColor = Color.FromArgb(Int32.Parse("0000FF", System.Globalization.NumberStyles.HexNumber));
                    _TreeView.NodeStyle.ForeColor = Color.FromArgb(Int32.Parse("000000", System.Globalization.NumberStyles.HexNumber));
                    _TreeView.NodeStyle.Font.Size = new FontUnit("11px");
                    _TreeView.NodeStyle.Font.Name = "verdana";
                    _TreeView.NodeStyle.NodeSpacing = new Unit("0px");
                    _TreeView.SelectedNodeStyle.BackColor = Color.Blue;
                    _TreeView.SelectedNodeStyle.ForeColor = Color.Yellow;
                }
                return _TreeView;
            }
        }

        Obout.Ajax.UI.TreeView.Tree _OboutTree;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Bindable(true)]
        [Description("Obout ASP.NET Tree control, 'null' if UseOboutTree is set to 'false'.")]
        [NotifyParentProperty(true)]
        public virtual Obout.Ajax.UI.TreeView.Tree OboutTree
        {
            get
            {
                // Returns null whenever UseOboutTree is false, mirroring the TreeView property;
                // the configured instance is created once and then reused.
                if (!UseOboutTree)
                {
                    return null;
                }
                if (_OboutTree == null)
                {
                    _OboutTree = new Obout.Ajax.UI.TreeView.Tree();
                    _OboutTree.EnableKeyBoardSupport = true;
                    _OboutTree.EnableDragAndDrop = false;
                    _OboutTree.EnableMultiNodeSelection = false;
                    _OboutTree.EnableViewState = false;
                    _OboutTree.EnableTheming = false;
                    // These handler names match the script functions OnFly appends when
                    // UseOboutTree is true.
                    _OboutTree.OnNodeSelect = "OboutTree_SelectNode";
                    _OboutTree.OnNodeCollapse = "OboutTree_CollapseExpand";
                    _OboutTree.OnNodeExpand = "OboutTree_CollapseExpand";
                    _OboutTree.OnNodeMouseOver = "OboutTree_CollapseExpand";
                    _OboutTree.OnNodeMouseOut = "OboutTree_CollapseExpand";
                    _OboutTree.CssClass = "vista";
                    // internalLeafNodeCSS and the vista class are referenced here; OnFly emits the
                    // style rule for internalLeafNodeCSS.
                    _OboutTree.LeafNodeStyle.NodeCSS = "internalLeafNodeCSS";
                    _OboutTree.PersistWindowScroll = true;
                }
                return _OboutTree;
            }
        }

        /// <summary>
        /// Whether to use the obout ASP.NET Tree control in the Browser
        /// </summary>
        [ExtenderControlProperty]
        [ClientPropertyName("useOboutTree")]
        [Description("Whether to use the obout ASP.NET Tree control in the Browser")]
        [Category("Appearance")]
        [DefaultValue(false)]
        public virtual bool UseOboutTree
        {
            get
            {
                // Stored in ViewState and read as false when never set.
                return (bool)(ViewState["UseOboutTree"] ?? false);
            }
            set
            {
                ViewState["UseOboutTree"] = value;
            }
        }

        /// <summary>
        /// Fill custom controls
        /// </summary>
        protected override void OkCancelFillContent()
        {
            // The base content is filled first; then each hidden input gets an empty ID and is
            // appended to Content in the order url, tooltip, width, height, info.
            base.OkCancelFillContent();
            _url.ID = "";
            Content.Add(_url);
            _tooltip.ID = "";
            Content.Add(_tooltip);
            _width.ID = "";
            Content.Add(_width);
            _height.ID = "";
            Content.Add(_height);
            _info.ID = "";
            Content.Add(_info);
        }

        public override Control OnFly(Page page)
        {
            // OnFlyPage is set before anything else, so derived code reading it during this call
            // already sees the page.
            _onFlyPage = page;
            HtmlGenericControl control = new HtmlGenericControl("div");

            // Only one of these is non-null, as decided by UseOboutTree.
            System.Web.UI.WebControls.TreeView treeView = TreeView;
            Obout.Ajax.UI.TreeView.Tree oboutTree = OboutTree;

            if (treeView != null)
            {
                control.Controls.Add(treeView);
                treeView.EnableClientScript = true;
                // Both tree kinds get the ID TreeView.
                treeView.ID = "TreeView";
            }
            else if (oboutTree != null)
            {
                control.Controls.Add(oboutTree);
                oboutTree.ID = "TreeView";
                OboutTree.EnableDragAndDrop = false;
                OboutTree.EnableMultiNodeSelection = false;
                OboutTree.EnableViewState = false;
                OboutTree.EnableTheming = false;
                OboutTree.OnNodeSelect = "OboutTree_SelectNode";
                OboutTree.OnNodeCollapse = "OboutTree_CollapseExpand";
                OboutTree.OnNodeExpand = "OboutTree_CollapseExpand";
                OboutTree.OnNodeMouseOver = "OboutTree_CollapseExpand";
                OboutTree.OnNodeMouseOut = "OboutTree_CollapseExpand";
            }


            // Holds the open root and section nodes: the top is the parent of the next node, and
            // an empty stack sends the node to the tree's top level. The stack is shared across
            // all readers, so when one source leaves it empty, the next source's top nodes also
            // land at the top level.
            Stack ct = new Stack();
            string javascript = @"<script type=""text/javascript"">
BrowseInformation = [];";
            // Counts the entries pushed to BrowseInformation, so node{n} in a tree node's Value is
            // the index n of its entry in the script array; for example the first item or folder
            // with a URL gets node{0}.
            int currIndex = 0;

            try
            {
            // Readers are processed in array order, and their nodes are appended to the same tree
            // one after another.
            for (int k = 0; k < XmlTextReader.Length; k++)
            {
                XmlTextReader[k].WhitespaceHandling = WhitespaceHandling.None;
                // Set when this source's root has no text. The root then gets no tree node, its
                // children move up one level, and its end tag must not pop the stack.
                bool rootIsEmpty = false;

                while (XmlTextReader[k].Read())
                {
                    string nt;

                    switch (XmlTextReader[k].NodeType)
                    {
                        case XmlNodeType.Element:
                            // Element names are compared lowercased, so Root, SECTION and item are
                            // handled alike.
                            nt = XmlTextReader[k].Name.ToLower();

                            // Only root, section and item elements are handled; other elements are
                            // skipped, although their child elements are still read.
                            if (nt == "root" || nt == "section" || nt == "item")
                            {

                                string text = XmlTextReader[k].GetAttribute("text");

                                if (nt == "root" && String.IsNullOrEmpty(text))
                                {
                                    rootIsEmpty = true;
                                    // continue goes straight to the next Read, so a textless root
                                    // gets no node, no script entry and no push.
                                    continue;
                                }

                                string url = XmlTextReader[k].GetAttribute("url");
                                string virtualPath = XmlTextReader[k].GetAttribute("virtualpath");

                                string title = XmlTextReader[k].GetAttribute("title");
                                string width = XmlTextReader[k].GetAttribute("width");
                                string height = XmlTextReader[k].GetAttribute("height");
                                string info = XmlTextReader[k].GetAttribute("info");

                                string isfile = XmlTextReader[k].GetAttribute("isfile");

                                System.Web.UI.WebControls.TreeNode webTreeNode = null;
                                Node node = null;

                                // The Value starts empty and stays empty for nodes that get no
                                // script entry, such as roots and sections without a URL.
                                if (treeView != null)
                                {
                                    webTreeNode = new System.Web.UI.WebControls.TreeNode();
                                    webTreeNode.Value = "";
                                }
                                else if (oboutTree != null)
                                {
                                    node = new Node();
                                    node.Value = "";
                                }

                                if (ct.Count == 0)
                                {
                                    if (webTreeNode != null)
                                    {
                                        treeView.Nodes.Add(webTreeNode);
                                    }
                                    else if (node != null)
                                    {
                                        oboutTree.Nodes.Add(node);
                                    }
                                }
                                else
                                {
                                    if (webTreeNode != null)
                                    {
                                        (ct.Peek() as System.Web.UI.WebControls.TreeNode).ChildNodes.Add(webTreeNode);
                                    }
                                    else if (node != null)
                                    {
                                        (ct.Peek() as Node).ChildNodes.Add(node);
                                    }
                                }

                                // The display text falls back to title and then to a dashes
                                // placeholder. An empty text attribute stays empty, and on the
                                // Obout tree that hides the node through emptyNodeCSS.
                                string param = text != null ? text : title != null ? title : "------";
                                if (webTreeNode != null)
                                {
                                    webTreeNode.Text = param;
                                }
                                else if (node != null)
                                {
                                    node.Text = param;

                                    if (param.Length == 0)
                                    {
                                        node.CssClass = "emptyNodeCSS";
                                    }
                                }

                                if (url != null)
                                {
                                    // For roots and sections, a slash is appended unless the URL
                                    // already ends in a forward or back slash, and a one-character
                                    // URL is left as is. For example, images becomes images/,
                                    // while images/ and / are unchanged; item URLs are never
                                    // altered.
                                    if (url.Length > 1 && nt != "item")
                                    {
                                        string endSlash = url.Substring(url.Length - 1);
                                        if (endSlash != "\\" && endSlash != "/")
                                        {
                                            url += "/";
                                        }
                                    }
                                    url = EncodeScriptString(url);
                                }
                                else
                                {
                                    // A missing url becomes empty; for a root or section this
                                    // means no script entry and no node{n} value.
                                    url = "";
                                }

                                // Items always get a script entry, and absent title, width, height
                                // or info attributes are written as empty strings.
                                if (nt == "item")
                                {
                                    if (title != null)
                                    {
                                        title = EncodeScriptString(title);
                                    }
                                    else
                                    {
                                        title = "";
                                    }

                                    if (width != null)
                                    {
                                        width = EncodeScriptString(width);
                                    }
                                    else
                                    {
                                        width = "";
                                    }

                                    if (height != null)
                                    {
                                        height = EncodeScriptString(height);
                                    }
                                    else
                                    {
                                        height = "";
                                    }

                                    if (info != null)
                                    {
                                        info = EncodeScriptString(info);
                                    }
                                    else
                                    {
                                        info = "";
                                    }

                                    // An item is a leaf when isfile parses as true or, failing
                                    // that, when it has a non-empty virtualpath; an isfile value
                                    // that cannot be parsed counts as false.
                                    bool leaf = false;

                                    if (isfile != null)
                                    {
                                        Boolean.TryParse(isfile, out leaf);
                                    }

                                    if (!leaf)
                                    {
                                        if (!String.IsNullOrEmpty(virtualPath))
                                        {
                                            leaf = true;
                                        }
                                    }

                                    // Items are written with isFolder false, and virtualpath is
                                    // added only when it is present and non-empty.
                                    javascript += @"
BrowseInformation.push({url:""" + url + @""" ,tooltip:""" + title + @""" ,width:""" + width + @""" ,height:""" + height + @""" ,info:""" + info + @""", isFolder: false" + (!String.IsNullOrEmpty(virtualPath) ? @",virtualpath:""" + EncodeScriptString(virtualPath) + @"""" : "") + @"});";

                                    if (webTreeNode != null)
                                    {
                                        webTreeNode.Value = "node{" + currIndex.ToString() + "}";
                                        if (leaf)
                                        {
                                            // The leaf icon is chosen by the lowercased extension
                                            // of the display text, so Photo.JPG looks up .jpg;
                                            // non-leaf items get no explicit image.
                                            webTreeNode.ImageUrl = GetLeafImageUrl(System.IO.Path.GetExtension(param).ToLower());
                                        }
                                    }
                                    else if (node != null)
                                    {
                                        node.Value = "node{" + currIndex.ToString() + "}";
                                        if (leaf)
                                        {
                                            node.ImageUrl = GetLeafImageUrl(System.IO.Path.GetExtension(param).ToLower());
                                        }
                                    }

                                    currIndex++;
                                }
                                else if (url.Length > 0)
                                {
                                    // Roots and sections get an entry only when they have a URL,
                                    // and it is marked isFolder true.
                                    javascript += @"
BrowseInformation.push({url:""" + url + @""", isFolder: true" + (!String.IsNullOrEmpty(virtualPath) ? @",virtualpath:""" + EncodeScriptString(virtualPath) + @"""" : "") + @"});";

                                    if (webTreeNode != null)
                                    {
                                        webTreeNode.Value = "node{" + currIndex.ToString() + "}";
                                    }
                                    else if (node != null)
                                    {
                                        node.Value = "node{" + currIndex.ToString() + "}";
                                    }

                                    currIndex++;
                                }

                                // Roots and sections become the parent of the following elements
                                // until their end tag pops them; items are never pushed, so they
                                // never get children in the tree.
                                if (nt != "item")
                                {
                                    if (webTreeNode != null)
                                    {
                                        ct.Push(webTreeNode);
                                    }
                                    else if (node != null)
                                    {
                                        ct.Push(node);
                                    }

                                    if (nt == "section")
                                    {
                                        string expanded = XmlTextReader[k].GetAttribute("expanded");
                                        bool temp = false;


                                        if (expanded != null)
                                        {
                                            try
                                            {
                                                // Boolean.Parse accepts True or False in any letter
                                                // case; any other value is swallowed and leaves the
                                                // section collapsed.
                                                temp = Boolean.Parse(expanded);
                                            }
                                            catch { }
                                        }

                                        if (webTreeNode != null)
                                        {
                                            webTreeNode.Expanded = temp;

                                            // ct.Count is 1 only when this section is the sole
                                            // open node, as under a textless root, so it gets the
                                            // root image. A section under a root with text or
                                            // under another section counts 2 or more and gets the
                                            // folder image.
                                            webTreeNode.ImageUrl = ct.Count == 1 ? GetRootImageUrl() : GetFolderImageUrl();
                                        }
                                        else if (node != null)
                                        {
                                            node.Expanded = temp;
                                            node.ImageUrl = ct.Count == 1 ? GetRootImageUrl() : GetFolderImageUrl();
                                        }
                                    }

                                    // A self-closing element produces no EndElement, so it is
                                    // popped here straight away.
                                    if (XmlTextReader[k].IsEmptyElement)
                                    {
                                        ct.Pop();
                                    }
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            nt = XmlTextReader[k].Name.ToLower();

                            if (nt == "root" || nt == "section" || nt == "item")
                            {
                                if (nt != "item")
                                {
                                    // A textless root was never pushed, so its end tag pops
                                    // nothing.
                                    if (!(nt == "root" && rootIsEmpty))
                                    {
                                        ct.Pop();
                                    }
                                }
                            }
                            break;
                    }
                }

                XmlTextReader[k].Close();
            }
            }
            finally
            {
                // Runs even when parsing throws, closing every reader in the cached array.
                for (int k = 0; k < XmlTextReader.Length; k++)
                {
                    XmlTextReader[k].Close();
                }
            }

            // The functions carry the handler names assigned to the Obout tree. Selection is
            // forwarded to window.OboutTree_SelectNode_Inner, and collapse, expand and mouse
            // events are cancelled while window.__disabled__ is truthy.
            if (UseOboutTree)
            {
                javascript += @"
function OboutTree_SelectNode(sender, args) {window.OboutTree_SelectNode_Inner(sender, args);}";

                javascript += @"
function OboutTree_CollapseExpand(sender, args) {if (window.__disabled__) args.cancel = true;}";
            }

            // The style block defines the classes used for Obout leaf nodes and for hidden nodes
            // with empty text.
            javascript +=
@"
</script>
<style>
.internalLeafNodeCSS {color:blue;}
.emptyNodeCSS {display:none;}
</style>";
            control.Controls.Add(new LiteralControl(javascript));

            return control;
        }
        /// <summary>
        /// gets the URL of the image for file, depending of file's extension
        /// </summary>
        /// <param name="fileExtension"></param>
        /// <returns></returns>
        protected string GetLeafImageUrl(string fileExtension)
        {
            // Returns the URL of the first LeafImage, in list order, whose semicolon-separated
            // Extensions contain this extension or a * entry, and an empty string when none match.
            // Leading dots are dropped on both sides. Only the configured entry is lowercased, so
            // callers pass the extension already lowercased. Example: with Extensions "jpg;.gif",
            // ".gif" becomes gif and matches the second entry.
            string iconUrl = "";

            string checkFileExtension = fileExtension;
            if (checkFileExtension.Length > 0 && checkFileExtension.StartsWith("."))
            {
                checkFileExtension = checkFileExtension.Substring(1);
            }

            for (int i = 0; i < TreeFeatures.LeafImages.Count; i++)
            {
                LeafImage currentLeafImage = TreeFeatures.LeafImages[i];
                string[] extensions = currentLeafImage.Extensions.Split(new char[] { ';' });
                bool stop = false;
                for (int j = 0; j < extensions.Length; j++)
                {
                    string extension = extensions[j];
                    if (extension.Length > 0 && extension.StartsWith("."))
                    {
                        extension = extension.Substring(1);
                    }
                    // A * entry matches any extension, so a LeafImage holding * shadows every
                    // entry after it. An empty entry, as in "a;;b", matches a name with no
                    // extension.
                    if (extension == "*" || extension.ToLower() == checkFileExtension)
                    {
                        iconUrl = currentLeafImage.Url;
                        stop = true;
                        break;
                    }
                }
                if (stop)
                {
                    break;
                }
            }
            return iconUrl;
        }

        /// <summary>
        /// gets the image corresponding to a tree level (root, folder marked by section)
        /// </summary>
        /// <returns></returns>
        protected string GetRootImageUrl()
        {
            // Used for sections opened when no other node is on the stack.
            return TreeFeatures.RootImageUrl;
        }

        /// <summary>
        /// gets the image corresponding to a tree level (root, folder marked by section)
        /// </summary>
        /// <returns></returns>
        protected string GetFolderImageUrl()
        {
            // Used for sections nested below a root or another section.
            return TreeFeatures.FolderImageUrl;
        }

        private static string EncodeScriptString(string value)
        {
            return value.Replace(@"\", @"\\").Replace(@"""", @"\""").Replace("'", @"\u0027")
                .Replace("\r", @"\r").Replace("\n", @"\n").Replace("\u2028", @"\u2028").Replace("\u2029", @"\u2029")
                .Replace("<", @"\u003c").Replace(">", @"\u003e").Replace("&", @"\u0026");
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        /// <summary>
        /// Describes registered fields and original controls
        /// </summary>
        /// <param name="descriptor"></param>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            // Skipped at design time. Each hidden input is registered under the name of the
            // matching BrowseInformation property, but only when its ClientID is non-empty. The
            // base DescribeComponent runs after these fields have been added.
            if (!IsDesign)
            {
                if (_url.ClientID.Length > 0)
                {
                    RegisteredFields.Add(new RegisteredField("url", _url));
                }
                if (_tooltip.ClientID.Length > 0)
                {
                    RegisteredFields.Add(new RegisteredField("tooltip", _tooltip));
                }
                if (_width.ClientID.Length > 0)
                {
                    RegisteredFields.Add(new RegisteredField("width", _width));
                }
                if (_height.ClientID.Length > 0)
                {
                    RegisteredFields.Add(new RegisteredField("height", _height));
                }
                if (_info.ClientID.Length > 0)
                {
                    RegisteredFields.Add(new RegisteredField("info", _info));
                }
            }

            base.DescribeComponent(descriptor);
        }
    }
}
