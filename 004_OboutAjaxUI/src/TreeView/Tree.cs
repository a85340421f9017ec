using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Util;
using System.Web.Script.Serialization;

using Obout.Ajax.UI.Common;
using Obout.Interface;

using System.Web.Security;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Obout.Ajax.UI.TreeView
{
  ///<summary>
  /// Tree control to display tree structure.
  ///</summary> 
  [DefaultEvent("SelectedTreeNodeChanged")]
  [System.Drawing.ToolboxBitmap(typeof(Tree), "TreeView.Designer.OboutTree.bmp")]
  [Designer(typeof(OboutTreeDesigner))]
  [SupportsEventValidation]
  [ClientScriptResource("Obout.Ajax.UI.TreeView.Tree", "Obout.Ajax.UI.TreeView.Script.OboutTree.js")]
  [ControlValueProperty("SelectedValue")]
  [ToolboxData("<{0}:Tree Width=200px runat=server></{0}:Tree>")]
  [RequiredScript(typeof(DragDropHandler))]
  [AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
  [AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
  public class Tree : OboutDataBoundControl, IPostBackDataHandler, IPostBackEventHandler, ICallbackEventHandler, ICloneable
  {
    private static readonly Regex REGEX_FOR_BREAKS = new Regex(">[\\s]*<", RegexOptions.Compiled);
    private static readonly Regex REGEX_FOR_TAGS = new Regex(">\\s+<", RegexOptions.Compiled);

    private IOboutTreeAutoFormat autoFormat;
    private string callbackEventArgument = null;


    private List<Node> _selectedNodes = new List<Node>();
    private NodeBinding iDataSourceBinder = null;
    private NodeStyle leafNodeStyle;
    private NodeStyle nodeStyle;
    private NodeStyle rootNodeStyle;
    private NodeBindingCollection _bindings = null;
    private string _clientStateID = null;
    private string _currentSiteMapNodeDataPath = null;
    private bool _dataBound = false;
    private ClientStateHelper _oboutTreeClientStateHelper = null;
    private Node _rootNode = null;
    private Node _selectedNode = null;
    private ScriptManagerHelper smHelper = null;

    private static readonly object TreeNodeDataBoundEvent = new object();
    private static readonly object TreeNodeDropEvent = new object();
    private static readonly object TreeNodeEditedEvent = new object();
    private static readonly object TreeNodeExpandedEvent = new object();
    private static readonly object TreeNodeSelectedEvent = new object();

    private bool displayHtmlMarkup = true;
    private bool evaluationExpired = false;

    /// <summary>
    /// Base Constructor
    /// </summary>
    public Tree()
    {

    }




    /// <summary>
    /// Occurs when the selected node in the OboutTree control is changed.
    /// </summary>
    [Description("Occurs when the selected node in the OboutTree control is changed."), Category("Behavior")]
    public event NodeEventHandler SelectedTreeNodeChanged
    {
      add
      {
        Events.AddHandler(TreeNodeSelectedEvent, value);
      }
      remove
      {
        Events.RemoveHandler(TreeNodeSelectedEvent, value);
      }
    }

    /// <summary>
    /// Occurs when the Node is data bound.
    /// </summary>
    [Category("Behavior"), Description("Occurs when the Node is data bound.")]
    public event NodeEventHandler TreeNodeDataBound
    {
      add
      {
        Events.AddHandler(TreeNodeDataBoundEvent, value);
      }
      remove
      {
        Events.RemoveHandler(TreeNodeDataBoundEvent, value);
      }
    }

    /// <summary>
    /// Occurs when a Node is dragged and dropped.
    /// </summary>
    [Description("Occurs when a Node is dragged and dropped."), Category("Behavior")]
    public event NodeDropEventHandler TreeNodeDrop
    {
      add
      {
        Events.AddHandler(TreeNodeDropEvent, value);
      }
      remove
      {
        Events.RemoveHandler(TreeNodeDropEvent, value);
      }
    }

    /// <summary>
    /// Occurs when the Node is edited.
    /// </summary>
    [Category("Behavior"), Description("Occurs when the Node is edited.")]
    public event NodeEditEventHandler TreeNodeEdited
    {
      add
      {
        Events.AddHandler(TreeNodeEditedEvent, value);
      }
      remove
      {
        Events.RemoveHandler(TreeNodeEditedEvent, value);
      }
    }

    /// <summary>
    /// Occurs when the Node is expanded.
    /// </summary>
    [Description("Occurs when the Node is expanded."), Category("Behavior")]
    public event NodeEventHandler TreeNodeExpanded
    {
      add
      {
        Events.AddHandler(TreeNodeExpandedEvent, value);
      }
      remove
      {
        Events.RemoveHandler(TreeNodeExpandedEvent, value);
      }
    }

    /// <summary>
    /// Indicating whether the text of the tree nodes are editable
    /// </summary>
    [DefaultValue(false), Category("Behavior"), Description("Indicating whether the text of the tree nodes are editable")]
    public bool AllowNodeEdit
    {
      get
      {
        return GetPropertyValue("AllowNodeEdit", false);
      }
      set
      {
        SetPropertyValue("AllowNodeEdit", value);
      }
    }

    /// <summary>
    /// Indicating whether to postback the page on node select
    /// </summary>
    [Description("Indicating whether to postback the page on node select"), Category("Behavior"), DefaultValue(true)]
    public bool AutoPostBackOnNodeSelect
    {
      get
      {
        return GetPropertyValue("AutoPostBackOnNodeSelect", true);
      }
      set
      {
        SetPropertyValue("AutoPostBackOnNodeSelect", value);
      }
    }

    /// <summary>
    /// Indicating whether the OboutTree control automatically generates tree node bindings.
    /// </summary>
    [Category("Behavior"), Description("Indicating whether the OboutTree control automatically generates tree node bindings."), DefaultValue(true)]
    public bool AutoGenerateDataBindings
    {
      get
      {
        object b = this.ViewState["AutoGenerateDataBindings"];
        return (b == null || ((bool)b));
      }
      set
      {
        this.ViewState["AutoGenerateDataBindings"] = value;
      }
    }

    /// <summary>
    /// URL to a custom image for the collapsible node indicator
    /// </summary>
    [Category("Appearance"), Description("URL to a custom image for the collapsible node indicator"), DefaultValue("")]
    [Editor(typeof(System.Web.UI.Design.ImageUrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [UrlProperty]
    public string CollapseImageUrl
    {
      get
      {
        return GetPropertyValue("CollapseImageUrl", String.Empty);
      }
      set
      {
        if (!String.IsNullOrEmpty(value))
        {
          ShowLines = false;
        }
        SetPropertyValue("CollapseImageUrl", value);
      }
    }


    /// <summary>
    /// Define the relationship between a data item and the tree node it is binding to
    /// </summary>
    [DefaultValue((string)null), Description("Define the relationship between a data item and the tree node it is binding to"), MergableProperty(false), Browsable(true), Category("Data"), PersistenceMode(PersistenceMode.InnerProperty)]
    public virtual NodeBindingCollection DataBindings
    {
      get
      {
        if (_bindings == null)
        {
          _bindings = new NodeBindingCollection();
          if (IsTrackingViewState)
          {
            ((IStateManager)_bindings).TrackViewState();
          }
        }
        return _bindings;
      }
    }


    /// <summary>
    /// Indicating whether to enable drag and drop functionality
    /// </summary>
    [DefaultValue(false), Description("Indicating whether to enable drag and drop functionality"), Category("Behavior")]
    public virtual bool EnableDragAndDrop
    {
      get
      {
        return GetPropertyValue("EnableDragAndDrop", false);
      }
      set
      {
        SetPropertyValue("EnableDragAndDrop", value);
      }
    }

    /// <summary>
    /// Indicating whether to persist window scroll while key navigation
    /// </summary>
    [DefaultValue(false), Category("Behavior"), Description("Indicating whether to persist window scroll while key navigation")]
    public bool PersistWindowScroll
    {
      get
      {
        return GetPropertyValue("PersistWindowScroll", false);
      }
      set
      {
        SetPropertyValue("PersistWindowScroll", value);
      }
    }

    /// <summary>
    /// Indicating whether to enable multi node selection
    /// </summary>
    [DefaultValue(false)]
    public virtual bool EnableMultiNodeSelection
    {
      get
      {
        return GetPropertyValue("EnableMultiNodeSelection", false);
      }
      set
      {
        List<Node> selected = this.SelectedNodes;
        SetPropertyValue("EnableMultiNodeSelection", value);

        if (value == false && selected.Count > 1)
        {
          //get the last selected node in teh nodes collection 
          this.SetSelectedNode(selected[selected.Count - 1]);
        }

      }
    }


    /// <summary>
    /// Indicating whether to enable keyboard support
    /// </summary>
    [DefaultValue(false)]
    public virtual bool EnableKeyBoardSupport
    {
      get
      {
        return GetPropertyValue("EnableKeyBoardSupport", false);
      }
      set
      {

        SetPropertyValue("EnableKeyBoardSupport", value);
      }
    }

    /// <summary>
    /// URL to a custom image for the expandable node indicator
    /// </summary>
    [DefaultValue(""), Category("Appearance"), Description("URL to a custom image for the expandable node indicator")]
    [Editor(typeof(System.Web.UI.Design.ImageUrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [UrlProperty]
    public string ExpandImageUrl
    {
      get
      {
        return GetPropertyValue("ExpandImageUrl", String.Empty);
      }
      set
      {
        if (!String.IsNullOrEmpty(value))
        {
          ShowLines = false;
        }
        SetPropertyValue("ExpandImageUrl", value);
      }
    }

    /// <summary>
    /// URL to a custom image for the leaf node indicator.
    /// </summary>
    [Category("Appearance"), Description("URL to a custom image for the leaf node indicator."), DefaultValue("")]
    [Editor(typeof(System.Web.UI.Design.ImageUrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [UrlProperty]
    public string LeafNodeImageUrl
    {
      get
      {
        return GetPropertyValue("LeafNodeImageUrl", String.Empty);
      }
      set
      {
        if (!String.IsNullOrEmpty(value))
        {
          ShowLines = false;
        }
        SetPropertyValue("LeafNodeImageUrl", value);
      }
    }

    /// <summary>
    /// Allows you to set custom appearance of a leaf node
    /// </summary>
    [DefaultValue((string)null), Description("Allows you to set custom appearance of a leaf node"), Category("Styles"), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), PersistenceMode(PersistenceMode.InnerProperty)]
    public NodeStyle LeafNodeStyle
    {
      get
      {
        if (leafNodeStyle == null)
        {
          leafNodeStyle = new NodeStyle();
          if (IsTrackingViewState)
          {
            ((IStateManager)leafNodeStyle).TrackViewState();
          }
        }
        return leafNodeStyle;
      }
    }

    /// <summary>
    /// The loading message that is displayed when child nodes are retrieved on AJAX calls
    /// </summary>
    [DefaultValue("Loading...")]
    [Category("Behavior")]
    [Description("The loading message that is displayed when child nodes are retrieved on AJAX calls")]
    public string LoadingMessage
    {
      get
      {
        return GetPropertyValue("LoadingMessage", "Loading...");
      }
      set
      {
        SetPropertyValue("LoadingMessage", value);
      }
    }
    /// <summary>
    /// The maximum number of levels to bind to the OboutTree control
    /// </summary>
    [DefaultValue(-1), Description("The maximum number of levels to bind to the OboutTree control"), Category("Behavior")]
    public int MaxDataBindDepth
    {
      get
      {
        object b = this.ViewState["MaxDataBindDepth"];
        if (b == null)
        {
          return -1;
        }
        return ((int)b);
      }
      set
      {
        if (value < -1)
        {
          throw new ArgumentOutOfRangeException("value");
        }
        this.ViewState["MaxDataBindDepth"] = value;
      }
    }

    ///<summary>
    /// The control ids seperaed by semicolon(;) in which a node can be droppable like = 'listBox1;TextBox1'
    /// </summary>
    [DefaultValue("the control ids seperaed by semicolon(;) in which a node can be droppable like 'listBox1;TextBox1'"), Category("Behavior")]
    public string NodeDropTargets
    {
      get
      {
        return GetPropertyValue("NodeDropTargets", String.Empty);

      }
      set
      {
        SetPropertyValue("NodeDropTargets", value);
      }
    }

    [DefaultValue(""), Description("Prefix of level CSS name added for a node. If empty, then no level class name is added."), Category("Appearance")]
    public string LevelCssNamePrefix
    {
      get
      {
        return GetPropertyValue("LevelCssNamePrefix", String.Empty);
      }
      set
      {
        SetPropertyValue("LevelCssNamePrefix", value);
      }
    }

    /// <summary>
    /// Contains the root nodes of the current OboutTree control
    /// </summary>
    [DefaultValue((string)null), Description("Contains the root nodes of the current OboutTree control"), MergableProperty(false), Editor(typeof(OboutTreeNodeCollectionEditor), typeof(System.Drawing.Design.UITypeEditor)), PersistenceMode(PersistenceMode.InnerProperty)]
    public NodeCollection Nodes
    {
      get
      {
        return RootNode.ChildNodes;
      }
    }

    /// <summary>
    /// reference to the OboutTreeNodeStyle that allows you to set the appearance of a node
    /// </summary>
    [DefaultValue((string)null), Description("reference to the OboutTreeNodeStyle that allows you to set the appearance of a node"), Category("Styles"), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), PersistenceMode(PersistenceMode.InnerProperty)]
    public NodeStyle NodeStyle
    {
      get
      {
        if (nodeStyle == null)
        {
          nodeStyle = new NodeStyle();
          if (IsTrackingViewState)
          {
            ((IStateManager)nodeStyle).TrackViewState();
          }
        }
        return nodeStyle;
      }
    }

    /// <summary>
    /// The name of the JavaScript function that will be called before the node edit start
    /// </summary>
    [DefaultValue(""), Category("ClientSide Events"), Description("The name of the JavaScript function that will be called before the node edit start")]
    public string OnBeforeNodeEdit
    {
      get
      {
        return GetPropertyValue("OnBeforeNodeEdit", String.Empty);
      }
      set
      {
        SetPropertyValue("OnBeforeNodeEdit", value);
      }
    }


    /// <summary>
    /// The name of the JavaScript function that will be called if an error occur while serverside callback request is made.
    /// </summary>
    [DefaultValue(""), Category("ClientSide Events"), Description("The name of the JavaScript function that will be called if an error occur while serverside callback request is made.")]
    public string OnCallbackError
    {
      get
      {
        return GetPropertyValue("OnCallbackError", String.Empty);
      }
      set
      {
        SetPropertyValue("OnCallbackError", value);
      }
    }

    /// <summary>
    /// The name of the JavaScript function that will be called when the user collapsed a tree node
    /// </summary>
    [DefaultValue(""), Category("ClientSide Events"), Description("The name of the JavaScript function that will be called when the user collapsed a tree node")]
    public string OnNodeCollapse
    {
      get
      {
        return GetPropertyValue("OnNodeCollapse", String.Empty);
      }
      set
      {
        SetPropertyValue("OnNodeCollapse", value);
      }
    }

    /// <summary>
    /// The name of the JavaScript function that will be called before the user starts to drag a node.
    /// </summary>
    [DefaultValue(""), Category("ClientSide Events"), Description("The name of the JavaScript function that will be called before the user starts to drag a node.")]
    public string OnNodeDragging
    {
      get
      {
        return GetPropertyValue("OnNodeDragging", String.Empty);
      }
      set
      {
        SetPropertyValue("OnNodeDragging", value);
      }
    }

    /// <summary>
    /// The name of the JavaScript function that will be called when the user move the mouse use while dragging a node.
    /// </summary>
    [DefaultValue(""), Category("ClientSide Events"), Description("The name of the JavaScript function that will be called when the user move the mouse use while dragging a node.")]
    public string OnNodeDragStart
    {
      get
      {
        return GetPropertyValue("OnNodeDragStart", String.Empty);
      }
      set
      {
        SetPropertyValue("OnNodeDragStart", value);
      }
    }

    /// <summary>
    /// The name of the JavaScript function that will be called after the user drops a node on another node.
    /// </summary>
    [DefaultValue(""), Category("ClientSide Events"), Description("The name of the JavaScript function that will be called after the user drops a node on another node.")]
    public string OnNodeDrop
    {
      get
      {
        return GetPropertyValue("OnNodeDrop", String.Empty);
      }
      set
      {
        SetPropertyValue("OnNodeDrop", value);
      }
    }

    /// <summary>
    /// The name of the JavaScript function that will be called when the node is edited.
    /// </summary>
    [DefaultValue(""), Category("ClientSide Events"), Description("The name of the JavaScript function that will be called when the node is edited.")]
    public string OnNodeEdit
    {
      get
      {
        return GetPropertyValue("OnNodeEdit", String.Empty);
      }
      set
      {
        SetPropertyValue("OnNodeEdit", value);
      }
    }


    /// <summary>
    /// The name of the JavaScript function that will be called when the user expanded a tree node.
    /// </summary>
    [DefaultValue("The name of the JavaScript function that will be called when the user expanded a tree node."), Category("ClientSide Events")]
    public string OnNodeExpand
    {
      get
      {
        return GetPropertyValue("OnNodeExpand", String.Empty);
      }
      set
      {
        SetPropertyValue("OnNodeExpand", value);
      }
    }

    /// <summary>
    /// The name of the JavaScript function that will be called after tree node is expanded.
    /// </summary>
    [DefaultValue("The name of the JavaScript function that will be called after tree node is expanded."), Category("ClientSide Events")]
    public string OnAfterNodeExpand
    {
      get
      {
        return GetPropertyValue("OnAfterNodeExpand", String.Empty);
      }
      set
      {
        SetPropertyValue("OnAfterNodeExpand", value);
      }
    }
    /// <summary>
    /// The name of the JavaScript function that will be called when the user mouse out a tree node.
    /// </summary>
    [DefaultValue(""), Category("ClientSide Events"), Description("The name of the JavaScript function that will be called when the user mouse over a tree node.")]
    public string OnNodeMouseOut
    {
      get
      {
        return GetPropertyValue("OnNodeMouseOut", String.Empty);
      }
      set
      {
        SetPropertyValue("OnNodeMouseOut", value);
      }
    }

    /// <summary>
    /// The name of the JavaScript function that will be called when the user mouse over a tree node.
    /// </summary>
    [DefaultValue(""), Category("ClientSide Events"), Description("The name of the JavaScript function that will be called when the user mouse out a tree node.")]
    public string OnNodeMouseOver
    {
      get
      {
        return GetPropertyValue("OnNodeMouseOver", String.Empty);
      }
      set
      {
        SetPropertyValue("OnNodeMouseOver", value);
      }
    }

    /// <summary>
    /// The name of the JavaScript function that will be called when the user select a tree node.
    /// </summary>
    [DefaultValue(""), Category("ClientSide Events"), Description("The name of the JavaScript function that will be called when the user select a tree node.")]
    public string OnNodeSelect
    {
      get
      {
        return GetPropertyValue("OnNodeSelect", String.Empty);
      }
      set
      {
        SetPropertyValue("OnNodeSelect", value);
      }
    }

    /// <summary>
    /// Reference to the OboutTreeNodeStyle that allows you to set the appearance of a root node.
    /// </summary>
    [DefaultValue((string)null), Description("Reference to the OboutTreeNodeStyle that allows you to set the appearance of a root node."), Category("Styles"), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), PersistenceMode(PersistenceMode.InnerProperty)]
    public NodeStyle RootNodeStyle
    {
      get
      {
        if (rootNodeStyle == null)
        {
          rootNodeStyle = new NodeStyle();
          if (IsTrackingViewState)
          {
            ((IStateManager)rootNodeStyle).TrackViewState();
          }
        }
        return rootNodeStyle;
      }
    }

    [Browsable(false)]
    virtual public Node SelectedNode
    {
      get
      {
        return _selectedNode;
      }
    }

    [Browsable(false)]
    public string SelectedValue
    {
      get
      {
        return SelectedNode == null ? String.Empty : SelectedNode.Value;
      }
    }

    [Browsable(false)]
    virtual public List<Node> SelectedNodes
    {
      get
      {
        List<Node> ret = new List<Node>();
        if (this.EnableMultiNodeSelection)
        {
          foreach (Node n in Nodes)
            n.CheckSelected(ret);
        }
        else
        {
          if (SelectedNode != null)
            ret.Add(SelectedNode);
        }
        return ret;
      }
    }

    /// <summary>
    /// Indicating whether the dotted lines indenting the nodes should be displayed or not.
    /// </summary>
    [DefaultValue(true), Description("Indicating whether the dotted lines indenting the nodes should be displayed or not."), Category("Appearance")]
    public bool ShowLines
    {
      get
      {
        return GetPropertyValue("ShowLines", true);
      }
      set
      {
        SetPropertyValue("ShowLines", value);
      }
    }

    internal string ClientStateID
    {
      get
      {
        if (_clientStateID == null)
        {
          _clientStateID = ClientID + "_ClientState";
        }
        return _clientStateID;
      }
    }

    internal ClientStateHelper OboutTreeClientStateHelper
    {
      get
      {
        if (_oboutTreeClientStateHelper == null)
        {
          _oboutTreeClientStateHelper = new ClientStateHelper();
        }
        return _oboutTreeClientStateHelper;
      }
      set
      {
        _oboutTreeClientStateHelper = value;
      }
    }

    internal Node RootNode
    {
      get
      {
        if (_rootNode == null)
        {
          _rootNode = new Node(this, true);
        }
        return _rootNode;
      }
    }

    protected override HtmlTextWriterTag TagKey
    {
      get
      {
        return HtmlTextWriterTag.Div;
      }
    }

    object ICloneable.Clone()
    {
      return Clone();
    }

    protected virtual Tree Clone()
    {
      Tree clone = (Tree)MemberwiseClone();
      return clone;
    }

    public void ExpandAll()
    {
      foreach (Node n in Nodes)
      {
        n.ExpandAll();
      }
    }

    public Node FindNode(Predicate<Node> predicate)
    {
      if (predicate == null)
      {
        throw new ArgumentNullException("predicate");
      }
      Stack<Node> stack = new Stack<Node>();
      for (int i = Nodes.Count - 1; i >= 0; i--)
      {
        stack.Push(Nodes[i]);
      }
      while (stack.Count > 0)
      {
        Node current = stack.Pop();
        if (predicate(current))
        {
          return current;
        }
        for (int j = current.ChildNodes.Count - 1; j >= 0; j--)
        {
          stack.Push(current.ChildNodes[j]);
        }
      }
      return null;
    }

    public Node FindNodeByText(string text)
    {
      return FindNode(delegate(Node node)
      {
        return String.Compare(node.Text, text) == 0;
      }
      );
    }

    #region ICallbackEventHandler Members

    string ICallbackEventHandler.GetCallbackResult()
    {
      return GetCallbackResult();
    }

    void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
    {
      RaiseCallbackEvent(eventArgument);
    }
    #endregion

    #region IPostBackDataHandler Members
    bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
    {
      return LoadPostData(postDataKey, postCollection);
    }
    #endregion

    #region IPostBackEventHandler Members

    public void RaisePostBackEvent(string eventArgument)
    {
      JavaScriptSerializer s = new JavaScriptSerializer();
      s.MaxJsonLength = Int32.MaxValue;
      NodePostbackArgs nPostArgs = s.Deserialize<NodePostbackArgs>(eventArgument);
      switch (nPostArgs.type)
      {
        case PostbackArgsType.NodeDrop:
          NodeDropPostbackArgs dropArgs = s.Deserialize<NodeDropPostbackArgs>(eventArgument);
          Node dragN = FindItemByHierarchicalIndex(dropArgs.sourceNodeIndex);
          Node dropN = FindItemByHierarchicalIndex(dropArgs.targetNodeIndex);
          NodeDropEventArgs dropEventArgs = new NodeDropEventArgs(dragN, dropN, null);
          OnTreeNodeDrop(dropEventArgs);
          if (!dropEventArgs.Handled)
          {
            foreach (Node n in SelectedNodes)
            {
              if (n.AllowDrag)
              {
                dropN.ChildNodes.Add(n);
                if (dropN.ExpandMode == NodeExpandMode.ServerSideCallback)
                {
                  dropN.ExpandMode = NodeExpandMode.ClientSide;
                }
                dropN.Expanded = true;
                n.Selected = true;
              }
            }
          }
          break;
        case PostbackArgsType.NodeDropInOtherTree:
          NodeDropPostbackArgs dropArgs1 = s.Deserialize<NodeDropPostbackArgs>(eventArgument);
          Node drag1 = FindItemByHierarchicalIndex(dropArgs1.sourceNodeIndex);
          Tree targetTree = FindControlRecursive(this.Page, dropArgs1.targetControlId) as Tree;
        
          if (drag1 == null)
          {
            break;
          }
          if (targetTree == null)
          {
            return;
          }
          Node drop1 = targetTree.FindItemByHierarchicalIndex(dropArgs1.targetNodeIndex);
          NodeDropEventArgs dropEventArgs1 = new NodeDropEventArgs(drag1, drop1, targetTree);
          OnTreeNodeDrop(dropEventArgs1);
          if (!dropEventArgs1.Handled)
          {
            foreach (Node n in this.SelectedNodes)
            {
              if (n.AllowDrag)
              {
                n.Parent.ChildNodes.Remove(n);
                drop1.ChildNodes.Add(n);
                if (drop1.ExpandMode == NodeExpandMode.ServerSideCallback)
                {
                  drop1.ExpandMode = NodeExpandMode.ClientSide;
                }
                drop1.Expanded = true;
                n.Selected = true;
              }
            }
          }
          break;
        case PostbackArgsType.NodeDropInHtmlEle:

          NodeDropPostbackArgs dropArgs2 = s.Deserialize<NodeDropPostbackArgs>(eventArgument);
          Node drag2 = FindItemByHierarchicalIndex(dropArgs2.sourceNodeIndex);

          Control drop2 = FindControlRecursive(this.Page, dropArgs2.targetControlId);
          if (drag2 == null)
          {
            break;
          }
          if (drop2 == null)
          {
            return;
          }
          NodeDropEventArgs dropEventArgs2 = new NodeDropEventArgs(drag2, null, drop2);
          OnTreeNodeDrop(dropEventArgs2);
          break;
        case PostbackArgsType.ServerSide:
          NodeExpandPostbackArgs expandArgs = s.Deserialize<NodeExpandPostbackArgs>(eventArgument);
          Node expandNode = FindItemByHierarchicalIndex(expandArgs.NodeIndex);
          if (expandNode == null)
          {
            break;
          }
          expandNode.Expanded = true;
          OnTreeNodeExpanded(new NodeEventArgs(expandNode));
          break;
        case PostbackArgsType.NodeSelection:
          NodeSelectedPostbackArgs selArgs = s.Deserialize<NodeSelectedPostbackArgs>(eventArgument);
          Node selArgsNode = FindItemByHierarchicalIndex(selArgs.NodeIndex);
          if (selArgsNode == null)
          {
            break;
          }
          selArgsNode.Selected = true;
          OnTreeNodeSelected(new NodeEventArgs(selArgsNode));
          break;
        case PostbackArgsType.NodeEditing:
          NodeEditPostbackArgs edArgs = s.Deserialize<NodeEditPostbackArgs>(eventArgument);
          Node node = FindItemByHierarchicalIndex(edArgs.NodeIndex);
          NodeEditingEventArgs editArgs = new NodeEditingEventArgs(node, edArgs.NewText);
          if (node != null)
          {
            OnTreeNodeEdited(editArgs);
          }
          if (!editArgs.Handled && node != null)
          {
            node.Text = edArgs.NewText;
          }
          break;
      }
    }
    #endregion

    protected internal virtual Node CreateNode()
    {
      return new Node(this, false);
    }

    internal Node FindItemByHierarchicalIndex(string hierarchicalIndex)
    {
      if ((hierarchicalIndex == null) || (hierarchicalIndex.Length == 0))
      {
        return null;
      }
      Node node = null;
      object currentItem = this;
      foreach (string key in hierarchicalIndex.Split(':'))
      {
        int index = Convert.ToInt32(key);
        if (currentItem is Tree)
        {
          Tree tView = (Tree)currentItem;
          if (index >= tView.Nodes.Count)
          {
            node = null;
            break;
          }
          node = ((Tree)currentItem).Nodes[index];
        }
        else
        {
          Node cNode = (Node)currentItem;
          if (index >= cNode.ChildNodes.Count)
          {
            node = null;
            break;
          }
          node = ((Node)currentItem).ChildNodes[index];
        }
        currentItem = node;
      }
      return node;
    }

    internal void PopulateNode(Node node)
    {
      //checking if it is populate on demand mode or not
      if (node.ExpandMode == NodeExpandMode.ClientSide)
      {
        return;
      }

      if (node.ExpandMode == NodeExpandMode.ServerSide && EnableViewState)
      {
        return;
      }

      if (!node.Populated)
      {
        OnTreeNodeExpanded(new NodeEventArgs(node));
        node.Populated = true;
        if (node.ExpandMode == NodeExpandMode.ServerSideCallback)
        {
          node.ExpandMode = NodeExpandMode.ClientSide;
        }
      }
    }

    internal void SetUnSelectedNode(Node node)
    {
      if (_selectedNodes.Contains(node))
      {
        _selectedNodes.Remove(node);
      }
      if (_selectedNode == node)
      {
        if (_selectedNodes.Count > 1)
        {
          _selectedNode = _selectedNodes[_selectedNodes.Count - 1];
        }
        else
        {
          _selectedNode = null;
        }
      }
      node.SetSelected(false);
      if (!IsViewStateEnabled)
      {
        OboutTreeClientStateHelper.Selected = addRemoveStatePair(OboutTreeClientStateHelper.Selected, node, false);
      }
    }

    internal void SetSelectedNode(Node node)
    {
      if (EnableMultiNodeSelection)
      {
        if (!_selectedNodes.Contains(node))
        {
          _selectedNodes.Add(node);
        }
      }
      else
      {
        foreach (Node n in _selectedNodes)
        {
          if (n != node)
          {
            n.SetSelected(false);
          }
        }
        _selectedNodes.Clear();
        if (node != null)
        {
          _selectedNodes.Add(node);
        }
      }
      _selectedNode = node;

      if (_selectedNode != null && !_selectedNode.Selected)
        _selectedNode.SetSelected(true);

      if (!IsViewStateEnabled && node != null)
      {
        OboutTreeClientStateHelper.Selected = addRemoveStatePair(OboutTreeClientStateHelper.Selected, node, true);
      }
    }

    private NodeStatePair[] addRemoveStatePair(NodeStatePair[] source, Node node, bool add)
    {
      List<NodeStatePair> target = new List<NodeStatePair>();
      for (int j = 0; j < source.Length; j++)
      {
        if (source[j].Index != node.HierarchicalIndex && source[j].Value == true)
        {
          target.Add(source[j]);
        }
      }
      if (add)
      {
        target.Add(new NodeStatePair { Index = node.HierarchicalIndex, Value = true });
      }
      return target.ToArray();
    }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      CssClass = string.Format("{0}", String.IsNullOrEmpty(CssClass) ? "default" : CssClass);

      //add the rtl if needed
      if (Attributes["dir"] != null && Attributes["dir"].ToLower() == "rtl")
      {
        CssClass = CssClass + "_rtl";
      }

      base.AddAttributesToRender(writer);
    }

    protected Control FindControlRecursive(Control Root, string Id)
    {
      if (Root.ID == Id)
        return Root;

      foreach (Control Ctl in Root.Controls)
      {
        Control FoundCtl = FindControlRecursive(Ctl, Id);

        if (FoundCtl != null)
          return FoundCtl;
      }
      return null;
    }

    protected override string GetCallbackResult()
    {
      JavaScriptSerializer s = new JavaScriptSerializer();
      s.MaxJsonLength = Int32.MaxValue;
      NodeExpandPostbackArgs expandArgs = s.Deserialize<NodeExpandPostbackArgs>(callbackEventArgument);
      if (this.EnableViewState)
      {
        foreach (OnDemandLog log in expandArgs.OnDemandState)
        {
          Node n = FindItemByHierarchicalIndex(log.Index);
          if (n != null && !n.Populated)
          {
            LosFormatter formatter = new LosFormatter();
            Object viewState = formatter.Deserialize(Convert.ToBase64String(MachineKey.Decode(log.Value, MachineKeyProtection.Validation)));
            ((IStateManager)n.ChildNodes).LoadViewState(viewState);
          }
        }
      }

      if (expandArgs.type == PostbackArgsType.ServerSideCallback)
      {
        Node n = null;
        string[] indexes = expandArgs.NodeIndex.Split(':');
        n = this.Nodes[System.Convert.ToInt32(indexes[0])];
        this.PopulateNode(n);

        for (int i = 1; i < indexes.Length; i++)
        {
          n = n.ChildNodes[System.Convert.ToInt32(indexes[i])];
          this.PopulateNode(n);
        }

        n.Expanded = true;
        n.Selected = expandArgs.IsSelected;

        StringBuilder sbRet = new StringBuilder();
        StringWriter firstWriter = new StringWriter(CultureInfo.InvariantCulture);
        HtmlTextWriter tWriter = new HtmlTextWriter(firstWriter);

        Node node = n;
        bool isLast = (node.Parent.ChildNodes.IndexOf(node) == (node.Parent.ChildNodes.Count - 1));
        string str = "";

        using (HtmlTextWriter tempWriter = new HtmlTextWriter(new StringWriter()))
        {
          autoFormat = AutoFormats.GetAutoFormat(string.IsNullOrEmpty(CssClass) ? "default" : CssClass);
          if (autoFormat != null)
          {
            autoFormat.Apply(this);
          }

          node.Render(tempWriter, node.Parent.ChildNodes.IndexOf(node), isLast, displayHtmlMarkup);

          string blockHtml = tempWriter.InnerWriter.ToString();
          blockHtml = REGEX_FOR_TAGS.Replace(blockHtml, "> <");
          blockHtml = REGEX_FOR_BREAKS.Replace(blockHtml, "><");
          tWriter.Write(blockHtml.Trim());
        }


        tWriter.Flush();
        tWriter.Close();

        List<NodeClientData> nodeArray = new List<NodeClientData>();
        foreach (Node cn in node.ChildNodes)
        {
          cn.AppendNodeClientProperty(nodeArray);
        }
        sbRet.Append(nodeArray.Count > 0 ? s.Serialize(nodeArray) : null);
        sbRet.Append('|');
        sbRet.Append((-1).ToString(NumberFormatInfo.InvariantInfo));
        sbRet.Append('|');
        sbRet.Append(str);
        sbRet.Append('|');
        sbRet.Append(firstWriter.ToString());
        sbRet.Append('|');
        if (IsViewStateEnabled)
        {
          Object odState = ((IStateManager)node.ChildNodes).SaveViewState();
          LosFormatter odFormatter = new LosFormatter();
          StringWriter historyWriter = new StringWriter();
          odFormatter.Serialize(historyWriter, odState);
          sbRet.Append(MachineKey.Encode(Convert.FromBase64String(historyWriter.ToString()), MachineKeyProtection.Validation));
        }
        return sbRet.ToString();
      }
      else
      {
        return String.Empty;
      }
    }

    protected V GetPropertyValue<V>(string propertyName, V nullValue)
    {
      if (ViewState[propertyName] == null)
      {
        return nullValue;
      }
      return (V)ViewState[propertyName];
    }

    protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
    {
      if (IsEnabled == false)
        return false;

      string clientState = postCollection[ClientStateID];
      if (!string.IsNullOrEmpty(clientState))
      {
        JavaScriptSerializer s = new JavaScriptSerializer();
        s.MaxJsonLength = Int32.MaxValue;
        ClientStateHelper csHelper = s.Deserialize<ClientStateHelper>(clientState);
        if (!this.IsViewStateEnabled)
        {
          OboutTreeClientStateHelper = csHelper;
        }
        if (csHelper.OnDemandState != null)
        {
          foreach (OnDemandLog log in csHelper.OnDemandState)
          {
            Node n = FindItemByHierarchicalIndex(log.Index);
            if (n != null)
            {
              LosFormatter formatter = new LosFormatter();
              Object viewState = formatter.Deserialize(Convert.ToBase64String(MachineKey.Decode(log.Value, MachineKeyProtection.Validation)));
              ((IStateManager)n.ChildNodes).LoadViewState(viewState);
              n.ExpandMode = NodeExpandMode.ClientSide;
              n.Populated = true;
            }
          }
        }
        foreach (NodeStatePair sp in csHelper.Expanded)
        {
          Node n = FindItemByHierarchicalIndex(sp.Index);
          if (n != null)
          {
            n.Expanded = sp.Value;
          }
        }
        foreach (NodeStatePair sp in csHelper.Selected)
        {
          Node n = FindItemByHierarchicalIndex(sp.Index);
          if (n != null)
          {
            n.Selected = sp.Value;
          }
        }
      }
      return true;
    }

    protected override void LoadViewState(object state)
    {
      if (state != null)
      {
        object[] states = (object[])state;
        if (states[0] != null)
        {
          base.LoadViewState(states[0]);
        }
        if (states[1] != null)
        {
          ((IStateManager)this.NodeStyle).LoadViewState(states[1]);
        }
        if (states[2] != null)
        {
          ((IStateManager)this.RootNodeStyle).LoadViewState(states[2]);
        }
        if (states[3] != null)
        {
          ((IStateManager)this.LeafNodeStyle).LoadViewState(states[3]);
        }
        if (states[4] != null)
        {
          ((IStateManager)this.DataBindings).LoadViewState(states[4]);
        }
        if (states[5] != null)
        {
          ((IStateManager)this.Nodes).LoadViewState(states[5]);
        }
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      if (this.Page != null)
      {
        autoFormat = AutoFormats.GetAutoFormat(string.IsNullOrEmpty(CssClass) ? "default" : CssClass);
        if (autoFormat != null)
        {
          foreach (String resource in autoFormat.GetCSSReference())
          {
            ScriptObjectBuilder.RegisterCss(this, this.Page.ClientScript.GetWebResourceUrl(typeof(Tree), resource));
          }
        }
      }
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      if (this.Page != null)
      {
        smHelper = new ScriptManagerHelper(this);
        this.Page.RegisterRequiresRaiseEvent(this);
        this.Page.RegisterRequiresPostBack(this);
        JavaScriptSerializer s = new JavaScriptSerializer();
        s.MaxJsonLength = Int32.MaxValue;
        autoFormat = AutoFormats.GetAutoFormat(string.IsNullOrEmpty(CssClass) ? "default" : CssClass);
        if (autoFormat != null)
        {
          autoFormat.Apply(this);
        }
        smHelper.RegisterHiddenField(this, ClientStateID, s.Serialize(OboutTreeClientStateHelper));
        this.Page.ClientScript.GetPostBackEventReference(this, null);
        this.Page.ClientScript.GetCallbackEventReference(this, null, null, null);
      }
    }

    protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
    {
      descriptor.AddProperty("props", "[" + GetTreeClientProperties() + "]");
      descriptor.AddProperty("evts", "[" + GetTreeClientEvents() + "]");
      descriptor.AddProperty("style", "[" + GetTreeClientStyles() + "]");

      base.DescribeComponent(descriptor);
    }

    protected virtual void OnTreeNodeDataBound(NodeEventArgs e)
    {
      NodeEventHandler handler = (NodeEventHandler)Events[TreeNodeDataBoundEvent];
      if (handler != null)
      {
        handler(this, e);
      }
    }

    protected virtual void OnTreeNodeDrop(NodeDropEventArgs e)
    {
      NodeDropEventHandler handler = (NodeDropEventHandler)Events[TreeNodeDropEvent];
      if (handler != null)
      {
        handler(this, e);
      }
    }

    protected virtual void OnTreeNodeEdited(NodeEditingEventArgs e)
    {
      NodeEditEventHandler handler = (NodeEditEventHandler)Events[TreeNodeEditedEvent];
      if (handler != null)
      {
        handler(this, e);
      }
    }

    protected virtual void OnTreeNodeExpanded(NodeEventArgs e)
    {
      NodeEventHandler handler = (NodeEventHandler)Events[TreeNodeExpandedEvent];
      if (handler != null)
      {
        handler(this, e);
      }
    }

    protected virtual void OnTreeNodeSelected(NodeEventArgs e)
    {
      NodeEventHandler handler = (NodeEventHandler)Events[TreeNodeSelectedEvent];
      if (handler != null)
      {
        handler(this, e);
      }
    }

    protected override void PerformDataBinding()
    {
      base.PerformDataBinding();

      if (!DesignMode)
      {
        if (_dataBound && string.IsNullOrEmpty(DataSourceID) && (DataSource == null))
        {
          this.Nodes.Clear();
          return;
        }
      }

      DataBindNode(RootNode);
      if (!string.IsNullOrEmpty(DataSourceID) || (DataSource != null))
      {
        _dataBound = true;
      }
    }

    protected override void PerformDataBinding(IEnumerable data)
    {
      if (!DesignMode && _dataBound && string.IsNullOrEmpty(DataSourceID) && (DataSource == null))
      {
        this.Nodes.Clear();
        return;
      }

      DataView dataView = data as DataView;
      if (DataBindings.Count > 0)
      {
        iDataSourceBinder = DataBindings[0];
        if ((dataView != null) && !DesignMode && (iDataSourceBinder.DataSourceColumnID != string.Empty) && (iDataSourceBinder.DataSourceColumnParentID != string.Empty))
        {
          BindToDataTable(dataView.ToTable(), iDataSourceBinder.DataSourceColumnID, iDataSourceBinder.DataSourceColumnParentID);
          return;
        }
        BindToEnumerableData(data, iDataSourceBinder.DataSourceColumnID, iDataSourceBinder.DataSourceColumnParentID);
      }
    }

    protected override void RaiseCallbackEvent(string eventArgument)
    {
      callbackEventArgument = eventArgument;
    }

    protected override void RenderContents(HtmlTextWriter writer)
    {
      CheckExpiration();

      if (evaluationExpired)
      {
        Literal expiredMessageControl = OboutLicense.CreateExpirationMessage("Obout.Ajax.UI.Tree", this.ID, "");
        expiredMessageControl.RenderControl(writer);
      }

      if (displayHtmlMarkup)
      {
        string cssClass = "obUl";
        if (ShowLines)
        {
          cssClass += " line";
        }
        writer.AddAttribute(HtmlTextWriterAttribute.Class, cssClass);
        writer.RenderBeginTag(HtmlTextWriterTag.Ul);
        for (int i = 0; i < this.Nodes.Count; i++)
        {
          Node node = Nodes[i];
          bool isLast = i == Nodes.Count - 1;
          node.Render(writer, i, isLast);
        }
        writer.RenderEndTag();
      }
    }

    void CheckExpiration() {
      evaluationExpired = false;
    }

    protected override object SaveViewState()
    {
      object[] states = new object[6];
      states[0] = base.SaveViewState();
      bool flag = states[0] != null;
      if (this.nodeStyle != null)
      {
        states[1] = ((IStateManager)this.nodeStyle).SaveViewState();
        flag |= states[1] != null;
      }
      if (this.rootNodeStyle != null)
      {
        states[2] = ((IStateManager)this.rootNodeStyle).SaveViewState();
        flag |= states[2] != null;
      }
      if (this.leafNodeStyle != null)
      {
        states[3] = ((IStateManager)this.leafNodeStyle).SaveViewState();
        flag |= states[3] != null;
      }
      if (this._bindings != null)
      {
        states[4] = ((IStateManager)this._bindings).SaveViewState();
        flag |= states[4] != null;
      }
      states[5] = ((IStateManager)this.Nodes).SaveViewState();
      flag |= states[5] != null;
      if (!flag)
      {
        return null;
      }
      return states;
    }

    protected void SetPropertyValue<V>(string propertyName, V value)
    {
      ViewState[propertyName] = value;
    }

    protected override void TrackViewState()
    {
      base.TrackViewState();
      if (_bindings != null)
      {
        ((IStateManager)_bindings).TrackViewState();
      }
      if (leafNodeStyle != null)
      {
        ((IStateManager)leafNodeStyle).TrackViewState();
      }
      if (rootNodeStyle != null)
      {
        ((IStateManager)rootNodeStyle).TrackViewState();
      }
      if (nodeStyle != null)
      {
        ((IStateManager)nodeStyle).TrackViewState();
      }

      ((IStateManager)Nodes).TrackViewState();
    }

    void BindChildItems(object dataItem, IList data, NodeCollection items, int depth, string dataFieldID, string dataFieldParentID)
    {
      if ((MaxDataBindDepth == -1) || (depth <= MaxDataBindDepth))
      {
        Node node = this.BindNode(items, dataItem);
        object id = DataBinder.GetPropertyValue(dataItem, dataFieldID);
        foreach (object child in CollectionDataHelper.FilterChildren(dataFieldID, dataFieldParentID, id, dataItem, data))
        {
          BindChildItems(child, data, node.ChildNodes, depth + 1, dataFieldID, dataFieldParentID);
        }
      }
    }

    void BindChildItems(DataRow row, NodeCollection items, DataRelation relation, int depth)
    {
      if ((MaxDataBindDepth == -1) || (depth <= MaxDataBindDepth))
      {
        DataRowView dataItem = row.Table.DefaultView.FindRows(row[relation.ParentColumns[0].ColumnName])[0];
        Node node = this.BindNode(items, dataItem);

        foreach (DataRow childRow in row.GetChildRows(relation))
        {
          BindChildItems(childRow, node.ChildNodes, relation, depth + 1);
        }
      }
    }

    Node BindNode(NodeCollection items, object dataItem)
    {
      Node node = SetNodeData(dataItem, iDataSourceBinder);
      if (node == null)
      {
        return node;
      }
      items.Add(node);
      node.SetDataItem(dataItem);
      OnTreeNodeDataBound(new NodeEventArgs(node));
      node.SetDataItem(null);
      return node;
    }

    void BindRootItems(string parentColumnName, DataTable view, DataRelation relation)
    {
      view.DefaultView.Sort = relation.ParentColumns[0].ColumnName;
      foreach (DataRow row in view.Rows)
      {
        if (row[parentColumnName] is DBNull)
        {
          BindChildItems(row, Nodes, relation, 0);
        }
      }
    }

    void BindToDataTable(DataTable table, string dataFieldID, string dataFieldParentID)
    {
      DataColumn parentColumn;
      DataColumn parent = table.Columns[dataFieldID];
      if ((parent == null) || ((parentColumn = table.Columns[dataFieldParentID]) == null))
      {
        throw new ArgumentException("Columns specified by DataFieldID/DataFieldParentID not found.");
      }
      DataSet dataSet = new DataSet();
      dataSet.Tables.Add(table);
      dataSet.Relations.Add(parent, parentColumn);
      this.BindRootItems(dataFieldParentID, table, dataSet.Relations[0]);
    }

    void BindToEnumerableData(IEnumerable data, string id, string parentId)
    {
      if (String.IsNullOrEmpty(id) || String.IsNullOrEmpty(parentId))
      {
        this.BindToEnumerableData(data);
        return;
      }
      IList list = CollectionDataHelper.CopyDataSource(data);
      foreach (object dataItem in CollectionDataHelper.FilterRootDataItems(parentId, list))
      {
        BindChildItems(dataItem, list, Nodes, 0, id, parentId);
      }
    }

    void BindToEnumerableData(IEnumerable data)
    {
      foreach (object item in data)
      {
        Node node = new Node();
        node.Text = Convert.ToString(item);
        this.Nodes.Add(node);

      }
    }

    void DataBindNode(Node node)
    {
      HierarchicalDataSourceView dataSource = GetHierarchicalData(node.DataPath);
      if (IsBoundUsingDataSourceID || (DataSource != null))
      {
        if (dataSource == null)
        {
          throw new InvalidOperationException(string.Format("TreeView DataSource Returned NullView for {0}", ID));
        }
        IHierarchicalEnumerable children = dataSource.Select();
        node.ChildNodes.Clear();
        if (children != null)
        {
          if (IsBoundUsingDataSourceID)
          {
            SiteMapDataSource siteMapSource = GetDataSource() as SiteMapDataSource;
            if ((siteMapSource != null) && (_currentSiteMapNodeDataPath == null))
            {
              IHierarchyData currentNode = siteMapSource.Provider.CurrentNode;
              if (currentNode != null)
              {
                _currentSiteMapNodeDataPath = currentNode.Path;
              }
              else
              {
                _currentSiteMapNodeDataPath = string.Empty;
              }
            }
          }
          DataBindRecursive(node, children, true);
        }
      }
    }

    void DataBindRecursive(Node node, IHierarchicalEnumerable enumerable, bool ignorePopulateOnDemand)
    {
      int depth = node.Level + 1;
      if ((MaxDataBindDepth == -1) || (depth <= MaxDataBindDepth))
      {
        foreach (object current in enumerable)
        {
          IHierarchyData enumeratedItem = enumerable.GetHierarchyData(current);
          string itemType = string.Empty;
          itemType = enumeratedItem.Type;

          // generate a node binding based on the type of the data item
          NodeBinding nodeBinding = DataBindings.GetBinding(itemType, depth);
          if (nodeBinding != null)
          {
            if (!String.IsNullOrEmpty(nodeBinding.DataSourceColumnID) || !String.IsNullOrEmpty(nodeBinding.DataSourceColumnParentID))
            {
              nodeBinding = null;
            }

          }
          Node t = SetNodeData(current, nodeBinding);
          if (t != null)
          {
            t.SetDataPath(enumeratedItem.Path);
            t.SetDataBound(true);
            node.ChildNodes.Add(t);

            //select the node of the current site map path
            if (String.Equals(enumeratedItem.Path, _currentSiteMapNodeDataPath, StringComparison.OrdinalIgnoreCase))
            {
              t.Selected = true;

              //expand parent nodes too
              if (this.Page == null || !this.Page.IsCallback)
              {
                Node pathNode = t.Parent;
                while (pathNode != null)
                {
                  if (!pathNode.Expanded)
                    pathNode.Expanded = true;

                  pathNode = pathNode.Parent;
                }
              }

            }

            t.SetDataItem(enumeratedItem.Item);
            OnTreeNodeDataBound(new NodeEventArgs(t));
            t.SetDataItem(null);

            if (enumeratedItem.HasChildren)
            {

              if ((MaxDataBindDepth == -1) || (depth < MaxDataBindDepth))
              {
                IHierarchicalEnumerable hierarchicalEnumerable = enumeratedItem.GetChildren();

                if (hierarchicalEnumerable != null)
                {
                  DataBindRecursive(t, hierarchicalEnumerable, false);
                }
              }
            }
          }

        }
      }
    }


    protected override void Render(HtmlTextWriter writer)
    {
      if (this.DesignMode)
      {
        writer.Write(GetDesignTimeStyleSheet());
      }

      using (HtmlTextWriter htmlWriter = new HtmlTextWriter(new StringWriter()))
      {
        base.Render(htmlWriter);

        //remove white spaces between tags and blank lines
        string renderedHtml = htmlWriter.InnerWriter.ToString();
        renderedHtml = REGEX_FOR_TAGS.Replace(renderedHtml, "> <");
        renderedHtml = REGEX_FOR_BREAKS.Replace(renderedHtml, "><");

        writer.Write(renderedHtml.Trim());
      }
    }

    private string GetDesignTimeStyleSheet()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("<style type='text/css'>");

      IOboutTreeAutoFormat tempFormat = AutoFormats.GetAutoFormat(string.IsNullOrEmpty(CssClass) ? "default" : CssClass);
      if (tempFormat != null)
      {
        tempFormat.Apply(this);

        foreach (string resource in tempFormat.GetCSSReference())
        {
          sb.Append(PerformSubstitution(resource));
        }
      }
      sb.Append("</style>");
      return sb.ToString();
    }

    private string GetTreeClientEvents()
    {
      StringBuilder sbEvents = new StringBuilder();
      ScriptDescriptor scriptDescriptor = new ScriptDescriptor();
      if (!String.IsNullOrEmpty(OnNodeDragging))
      {
        scriptDescriptor.AddEvent("onNodeDragging", OnNodeDragging);
      }

      if (!String.IsNullOrEmpty(OnNodeDragStart))
      {
        scriptDescriptor.AddEvent("onNodeDragStart", OnNodeDragStart);
      }
      if (!String.IsNullOrEmpty(OnNodeDrop))
      {
        scriptDescriptor.AddEvent("onNodeDrop", OnNodeDrop);
      }
      if (!String.IsNullOrEmpty(OnNodeCollapse))
      {
        scriptDescriptor.AddEvent("onNodeCollapse", OnNodeCollapse);
      }
      if (!String.IsNullOrEmpty(OnNodeExpand))
      {
        scriptDescriptor.AddEvent("onNodeExpand", OnNodeExpand);
      }
      if (!String.IsNullOrEmpty(OnAfterNodeExpand))
      {
        scriptDescriptor.AddEvent("onAfterNodeExpand", OnAfterNodeExpand);
      }
      if (!String.IsNullOrEmpty(OnNodeSelect))
      {
        scriptDescriptor.AddEvent("onNodeSelect", OnNodeSelect);
      }
      if (!String.IsNullOrEmpty(OnNodeMouseOver))
      {
        scriptDescriptor.AddEvent("onNodeMouseOver", OnNodeMouseOver);
      }
      if (!String.IsNullOrEmpty(OnNodeMouseOut))
      {
        scriptDescriptor.AddEvent("onNodeMouseOut", OnNodeMouseOut);
      }
      if (!String.IsNullOrEmpty(OnBeforeNodeEdit))
      {
        scriptDescriptor.AddEvent("onBeforeNodeEdit", OnBeforeNodeEdit);
      }
      if (!String.IsNullOrEmpty(OnNodeEdit))
      {
        scriptDescriptor.AddEvent("onNodeEdit", OnNodeEdit);
      }

      if (!string.IsNullOrEmpty(OnCallbackError))
      {
        scriptDescriptor.AddEvent("onCallbackError", OnCallbackError);
      }
      scriptDescriptor.AppendEventsScript(sbEvents);
      return sbEvents.ToString();
    }

    private string GetTreeClientProperties()
    {
      StringBuilder sbProperties = new StringBuilder();
      ScriptDescriptor scriptDescriptor = new ScriptDescriptor();
      scriptDescriptor.AddProperty("serverId", this.ID);
      scriptDescriptor.AddProperty("uniqueId", this.UniqueID);
      Dictionary<string, string> imageNames = new Dictionary<string, string>();
      if ((!String.IsNullOrEmpty(ExpandImageUrl))
              && (!String.IsNullOrEmpty(CollapseImageUrl)))
      {
        imageNames.Add("expImg", Page.ResolveClientUrl(ExpandImageUrl));
        imageNames.Add("colImg", Page.ResolveClientUrl(CollapseImageUrl));
      }
      if (imageNames.Count > 0)
      {
        scriptDescriptor.AddProperty("images", imageNames);
      }
      if (this.EnableMultiNodeSelection)
      {
        scriptDescriptor.AddProperty("enableMultiNodeSelection", true);
      }
      if (this.EnableKeyBoardSupport)
      {
        scriptDescriptor.AddProperty("enableKeyBoardSupport", true);
      }
      if (SelectedNodes.Count > 0)
      {
        ArrayList selIndexes = new ArrayList();
        foreach (Node n in SelectedNodes)
        {
          selIndexes.Add(n.HierarchicalIndex);
        }
        scriptDescriptor.AddProperty("selectedNodes", selIndexes);
      }
      if (AllowNodeEdit)
      {
        scriptDescriptor.AddProperty("allowNodeEdit", true);
      }
      if (PersistWindowScroll)
      {
        scriptDescriptor.AddProperty("persistWindowScroll", true);
      }
      if (EnableDragAndDrop)
      {
        scriptDescriptor.AddProperty("enableDragAndDrop", true);
        if (!String.IsNullOrEmpty(NodeDropTargets))
        {
          List<NodeDropTarget> ndTargets = new List<NodeDropTarget>();
          foreach (string strtid in NodeDropTargets.Split(';'))
          {
            Control ctrl = FindControlRecursive(Page, strtid);
            NodeDropTarget nt = new NodeDropTarget();
            if (ctrl != null)
            {
              nt.type = (ctrl is Tree ? NodeDropTargetType.ObTreeView : NodeDropTargetType.ObListBox);
              nt.serverId = ctrl.ID;
              nt.clientId = ctrl.ClientID;
            }
            else
            {
              nt.type = NodeDropTargetType.HtmlElement;
              nt.serverId = null;
              nt.clientId = strtid;
            }
            ndTargets.Add(nt);
          }
          if (ndTargets.Count > 0)
          {
            scriptDescriptor.AddProperty("nodeDropTargets", ndTargets);
          }
        }
      }
      List<NodeClientData> nodeCArray = new List<NodeClientData>();
      foreach (Node n in Nodes)
      {
        n.AppendNodeClientProperty(nodeCArray);
      }
      if (nodeCArray.Count > 0)
      {
        scriptDescriptor.AddProperty("nodeData", nodeCArray);
      }
      NodeEventHandler eventHandler = (NodeEventHandler)Events[TreeNodeSelectedEvent];
      if (!AutoPostBackOnNodeSelect)
      {
        scriptDescriptor.AddProperty("autoPostBackOnNodeSelect", false);
      }
      else if (eventHandler != null)
      {
        scriptDescriptor.AddProperty("autoPostBackOnNodeSelect", true);
      }
      if (LoadingMessage != "Loading...")
      {
        scriptDescriptor.AddProperty("loadingMessage", LoadingMessage);
      }
      scriptDescriptor.AppendPropertiesScript(sbProperties);
      return sbProperties.ToString();
    }

    private string GetTreeClientStyles()
    {
      StringBuilder sbStyles = new StringBuilder();
      ScriptDescriptor scriptDescriptor = new ScriptDescriptor();
      if (this.nodeStyle != null)
      {
        scriptDescriptor.AddProperty("nodeStyle", this.nodeStyle);
      }
      if (this.rootNodeStyle != null)
      {
        scriptDescriptor.AddProperty("rootNodeStyle", this.rootNodeStyle);
      }
      if (this.leafNodeStyle != null)
      {
        scriptDescriptor.AddProperty("leafNodeStyle", this.leafNodeStyle);
      }
      scriptDescriptor.AppendPropertiesScript(sbStyles);
      return sbStyles.ToString();
    }

    private string PerformSubstitution(String resourceName)
    {
      string content = string.Empty;

      using (StreamReader sr = new StreamReader(this.GetType().Assembly.GetManifestResourceStream(resourceName)))
        content = sr.ReadToEnd();

      return Regex.Replace(content,
             "<%\\s*=\\s*WebResource\\(\"(?<resourceName>[^\"]*)\"\\)\\s*%>",
              delegate(Match match)
              {
                return (this.Page == null ? string.Empty : this.Page.ClientScript.GetWebResourceUrl(typeof(Tree), match.Groups["resourceName"].Value));
              });

    }

    Node SetNodeData(object dataItem, NodeBinding binding)
    {
      string text = null;
      string dataValue = null;
      string navigateUrl = string.Empty;
      string imageUrl = string.Empty;
      string target = string.Empty;
      string tooltip = string.Empty;
      bool selected = false;
      bool expanded = false;
      bool allowDrag = true;
      bool allowdrop = true;
      string value = string.Empty;
      NodeSelectMode selectMode = NodeSelectMode.Select;
      NodeExpandMode expandMode = NodeExpandMode.ClientSide;
      string clientId = string.Empty;
      if (binding != null)
      {
        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(dataItem);
        string property = binding.TextField;
        if (property.Length > 0)
        {
          PropertyDescriptor descriptor = properties.Find(property, true);
          if (descriptor == null)
          {
            throw new InvalidOperationException(string.Format("TreeView Invalid DataBinding,TextField - {0}", property));
          }
          object fieldValue = descriptor.GetValue(dataItem);
          if (fieldValue != null)
          {
            if (!string.IsNullOrEmpty(binding.FormatString))
            {
              text = string.Format(CultureInfo.CurrentCulture, binding.FormatString, new object[] { fieldValue });
            }
            else
            {
              text = fieldValue.ToString();
            }
          }
        }
        if (string.IsNullOrEmpty(text))
        {
          text = binding.Text;
        }
        string imageUrlField = binding.ImageUrlField;
        if (imageUrlField.Length > 0)
        {
          PropertyDescriptor descriptor = properties.Find(imageUrlField, true);
          if (descriptor == null)
          {
            throw new InvalidOperationException(string.Format("TreeView InvalidDataBinding,ImageUrlField -{0}", imageUrlField));
          }
          object fieldValue = descriptor.GetValue(dataItem);
          if (fieldValue != null)
          {
            imageUrl = fieldValue.ToString();
          }
        }
        if (imageUrl.Length == 0)
        {
          imageUrl = binding.ImageUrl;
        }
        string navigateUrlField = binding.NavigateUrlField;
        if (navigateUrlField.Length > 0)
        {
          PropertyDescriptor descriptor = properties.Find(navigateUrlField, true);
          if (descriptor == null)
          {
            throw new InvalidOperationException(string.Format("TreeView InvalidDataBinding, NavigateUrlField - {0}", navigateUrlField));
          }
          object fieldValue = descriptor.GetValue(dataItem);
          if (fieldValue != null)
          {
            navigateUrl = fieldValue.ToString();
          }
        }
        if (navigateUrl.Length == 0)
        {
          navigateUrl = binding.NavigateUrl;
        }
        string tooltipField = binding.TooltipField;
        if (tooltipField.Length > 0)
        {
          PropertyDescriptor descriptor = properties.Find(tooltipField, true);
          if (descriptor == null)
          {
            throw new InvalidOperationException(string.Format("TreeView InvalidDataBinding, TooltipField - {0}", tooltipField));
          }
          object fieldValue = descriptor.GetValue(dataItem);
          if (fieldValue != null)
          {
            tooltip = fieldValue.ToString();
          }
        }
        if (tooltip.Length == 0)
        {
          tooltip = binding.Tooltip;
        }
        string valueField = binding.ValueField;
        if (valueField.Length > 0)
        {
          PropertyDescriptor descriptor = properties.Find(valueField, true);
          if (descriptor == null)
          {
            throw new InvalidOperationException(string.Format("TreeView Invalid DataBinding, ValueField - {0}", valueField));
          }
          object fieldValue = descriptor.GetValue(dataItem);
          if (fieldValue != null)
          {
            value = fieldValue.ToString();
          }
        }
        if (value.Length == 0)
        {
          value = binding.Value;
        }
        string clientIdField = binding.ClientIDField;
        if (clientIdField.Length > 0)
        {
          PropertyDescriptor descriptor = properties.Find(clientIdField, true);
          if (descriptor == null)
          {
            throw new InvalidOperationException(string.Format("TreeView Invalid DataBinding - ClientIDField - {0}", clientIdField));
          }
          object fieldValue = descriptor.GetValue(dataItem);
          if (fieldValue != null)
          {
            clientId = fieldValue.ToString();
          }
        }
        selectMode = binding.SelectMode;
        expandMode = binding.ExpandMode;
        string expandedField = binding.ExpandedField;
        if (expandedField.Length > 0)
        {
          PropertyDescriptor descriptor = properties.Find(expandedField, true);
          if (descriptor == null)
          {
            throw new InvalidOperationException(string.Format("TreeView InvalidDataBinding, ExpandedField - {0}", expandedField));
          }
          object fieldValue = descriptor.GetValue(dataItem);
          if (fieldValue != null)
          {
            expanded = Convert.ToBoolean(fieldValue);
          }
        }
        if (binding.Expanded)
        {
          expanded = true;
        }
        string selectedField = binding.SelectedField;
        if (selectedField.Length > 0)
        {
          PropertyDescriptor descriptor = properties.Find(selectedField, true);
          if (descriptor == null)
          {
            throw new InvalidOperationException(string.Format("TreeView Invalid DataBinding  SelectedField {0}", selectedField));
          }
          object fieldValue = descriptor.GetValue(dataItem);
          if (fieldValue != null)
          {
            selected = Convert.ToBoolean(fieldValue);
          }
        }
        if (binding.Selected)
        {
          selected = true;
        }
        string allowDragField = binding.AllowDragField;
        if (allowDragField.Length > 0)
        {
          PropertyDescriptor descriptor = properties.Find(allowDragField, true);
          if (descriptor == null)
          {
            throw new InvalidOperationException(string.Format("TreeView InvalidDataBinding  AllowDragField {0}", allowDragField));
          }
          object fieldValue = descriptor.GetValue(dataItem);
          if (fieldValue != null)
          {
            allowDrag = Convert.ToBoolean(fieldValue);
          }
        }
        if (!binding.AllowDrag)
        {
          allowDrag = false;
        }
        string allowDropField = binding.AllowDropField;
        if (allowDropField.Length > 0)
        {
          PropertyDescriptor descriptor = properties.Find(allowDropField, true);
          if (descriptor == null)
          {
            throw new InvalidOperationException(string.Format("TreeView InvalidDataBinding  AllowDropField {0}", allowDropField));
          }
          object fieldValue = descriptor.GetValue(dataItem);
          if (fieldValue != null)
          {
            allowdrop = Convert.ToBoolean(fieldValue);
          }
        }
        if (!binding.AllowDrop)
        {
          allowdrop = false;
        }
      }
      else if (dataItem is INavigateUIData)
      {
        INavigateUIData navigateData = (INavigateUIData)dataItem;
        text = navigateData.Name;
        value = dataValue = navigateData.Value;
        navigateUrl = navigateData.NavigateUrl;
        tooltip = navigateData.Description;
      }
      if (AutoGenerateDataBindings && (text == null))
      {
        text = dataItem.ToString();
      }
      Node newNode = null;
      if ((text != null) || (dataValue != null))
      {
        newNode = CreateNode();
        if (!string.IsNullOrEmpty(text))
        {
          newNode.Text = text;
        }
        if (!string.IsNullOrEmpty(imageUrl))
        {
          newNode.ImageUrl = imageUrl;
        }
        if (!string.IsNullOrEmpty(navigateUrl))
        {
          newNode.NavigateUrl = navigateUrl;
        }
        if (!string.IsNullOrEmpty(tooltip))
        {
          newNode.Tooltip = tooltip;
        }
        if (!string.IsNullOrEmpty(target))
        {
          newNode.Target = target;
        }
      }
      if (newNode != null)
      {
        if (selectMode != newNode.SelectMode)
        {
          newNode.SelectMode = selectMode;
        }
        if (expandMode != newNode.ExpandMode)
        {
          newNode.ExpandMode = expandMode;
        }

        newNode.Selected = selected;
        newNode.Expanded = expanded;
        newNode.AllowDrag = allowDrag;
        newNode.AllowDrop = allowdrop;
        newNode.Value = value;
        newNode.ClientID = clientId;
      }
      return newNode;
    }
  }
}
