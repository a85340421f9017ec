/*
 * Represents one node of an ASP.NET tree control. Each setting is kept in a lazily created
 * StateBag, so it round-trips through view state as a two-slot array: the node's own bag and its
 * child collection. The owning Tree is attached after construction by SetOwner, which walks the
 * whole subtree. SetOwner also replays any selection change made while the node had no owner, so
 * Selected can be set before the node joins a tree. Render writes the node and, depending on
 * expand mode, its subtree as nested li/div/ul markup. AppendNodeClientProperty collects the
 * non-default client settings of each node, keyed by its colon-separated hierarchical index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Web.UI.Design;
using System.Web.Security;
using System.Web;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.TreeView
{
	[ParseChildren(true, "ChildNodes"), AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal), AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
	public class Node : IStateManager, ICloneable
	{
		// Fields
		private NodeCollection childNodes;
		private bool isRoot;
		private bool isTrackingViewState;
		/// <summary>
		/// Holds -1 until Level computes a depth, then caches that depth for later reads.
		/// </summary>
		private int level;
		private bool modifySelectedNodes;
		private Tree owner;
		private Node parent;
		private NodePosition position;
		private StateBag viewState;
		private object _dataItem;
        /// <summary>
        /// Pending selection recorded while owner is null: 1 means select, -1 means deselect, 0
        /// means nothing pending; SetOwner applies it and resets it to 0.
        /// </summary>
        private int _selectDesired;


		// Methods
		public Node()
		{
			// A level of -1 marks the depth as not yet computed; HierarchicalIndex also uses -1 to
			// stop at the root.
			this.level = -1;
		}

		public Node(string text) : this()
		{
			this.Text = text;
		}

		public Node(string text, string imageUrl) : this(text)
		{
			this.ImageUrl = imageUrl;
		}

		/// <summary>
		/// Used for a node created directly by a Tree; isRoot is stored but not read anywhere in
		/// this class.
		/// </summary>
		protected internal Node(Tree owner, bool isRoot) : this()
		{
			this.owner = owner;
			this.isRoot = isRoot;
		}

		public void ExpandAll()
		{
			this.SetExpandedRecursive(true);
		}

        object ICloneable.Clone()
        {
            return this.Clone();
        }

		void IStateManager.LoadViewState(object state)
		{
			this.LoadViewState(state);
		}

		object IStateManager.SaveViewState()
		{
			return this.SaveViewState();
		}

		void IStateManager.TrackViewState()
		{
			this.TrackViewState();
		}

		internal void AppendNodeClientProperty(List<NodeClientData> probs)
		{
			// Only settings that differ from their client-side defaults are added, so a node with
			// all defaults produces no entry at all.
			ScriptDescriptor d = new ScriptDescriptor();
            string pos = this.HierarchicalIndex;
			
			// Drag and edit flags are sent only when the tree enables the feature, because a
			// disabled flag means nothing otherwise.
			if (this.Owner.EnableDragAndDrop)
			{
				if (!this.AllowDrag)
				{
					d.AddProperty("dragDisabled", true);
				}

				if (!this.AllowDrop)
				{
					d.AddProperty("dropDisabled", true);
				}
			}

			if (this.Owner.AllowNodeEdit && !this.AllowEdit)
			{
				d.AddProperty("editDisabled", true);
			}
	
			if(this.ExpandMode != NodeExpandMode.ClientSide)
			{
				d.AddProperty("expandMode", this.ExpandMode);
			}

			if (this.SelectMode != NodeSelectMode.Select)
			{
				d.AddProperty("selectMode", this.SelectMode);
			}

            if (!String.IsNullOrEmpty(this.Value))
            {
                d.AddProperty("value", this.Value);
            }

			// Nodes with no overrides are skipped, keeping the client list short; the key is the
			// hierarchical index such as "1:2".
			if (d.Properties.Count > 0)
			{
				probs.Add(new NodeClientData(pos, d.Properties));
			}

			// Children are visited only when their markup is rendered: for client-side nodes, and
			// for server-side nodes that are expanded. Children of a ServerSideCallback node are
			// therefore never included.
			foreach (Node n in this.ChildNodes)
			{
				// Only set AllowDragDrop if Expand mode is not lazyload
				if(this.ExpandMode == NodeExpandMode.ClientSide || ((this.Expanded && this.ExpandMode == NodeExpandMode.ServerSide)))
					n.AppendNodeClientProperty(probs);
			}
		}

		internal void CheckSelected(List<Node> nodes)
		{
			// Depth-first, pre-order walk: a parent is added before its descendants.
			if (this.Selected)
			{
				nodes.Add(this);
			}

			foreach (Node n in ChildNodes)
			{
				n.CheckSelected(nodes);
			}
		}

		internal void Render(HtmlTextWriter writer, int index, bool isLast)
		{
			this.Render(writer, index, isLast, true);
		}

		internal void Render(HtmlTextWriter writer, int index, bool isLast, bool renderChildren)
		{
			// Position drives the connector CSS: for a single top-level node (index 0, isLast
			// true) the result is Last, because isLast is checked first.
			this.position = this.GetNodePosition(index, isLast);

			string liCSS = "obLi";
			string nodeCSS = "node";
			string textCSS = "textcon";

			switch (this.position)
			{
				case NodePosition.First:
					// Only the first top-level node gets the top/fst look; a first child deeper
					// down is styled like a middle node.
					if (this.Level == 0)
					{
						liCSS += " " + "top";
						nodeCSS += " " + "fst";
					}
					else
					{
						liCSS += " " + "mid";
						nodeCSS += " " + "cen";
					}
					break;

				case NodePosition.Middle:
					liCSS += " " + "mid";
					nodeCSS += " " + "cen";
					break;

				case NodePosition.Last:
					// A lone top-level node gets the rf/rfn classes, so it draws no connector to
					// siblings above or below.
					if (this.Level == 0 && owner.Nodes.Count == 1)
					{
						liCSS += " " + "rf";
						nodeCSS += " " + "rfn";
					}
					else
					{
						liCSS += " " + "bot";
						nodeCSS += " " + "lst";
					}
					break;
			}

			// Adds a per-depth class, e.g. prefix "lvl" on a level-2 node yields "lvl2".
			if (owner.LevelCssNamePrefix.Length > 0)
			{
				liCSS += " " + owner.LevelCssNamePrefix + this.Level.ToString();
			}

			if (!String.IsNullOrEmpty(this.CssClass))
			{
				nodeCSS += " " + this.CssClass;
			}

			// Root style and general node style are exclusive: level-0 nodes use RootNodeStyle
			// when it is set, and all other nodes use NodeStyle. Leaf style below is added on top
			// of either.
			if (this.Level == 0 && this.Owner.RootNodeStyle != null)
			{
				if (!String.IsNullOrEmpty(this.Owner.RootNodeStyle.NodeCSS))
				{
					nodeCSS += " " + this.Owner.RootNodeStyle.NodeCSS;
				}

				if (!String.IsNullOrEmpty(this.Owner.RootNodeStyle.TextContainerCSS))
				{
					textCSS += " " + this.Owner.RootNodeStyle.TextContainerCSS;
				}
			}
			else if (this.Owner.NodeStyle != null)
			{
				if (!String.IsNullOrEmpty(this.Owner.NodeStyle.NodeCSS))
				{
					nodeCSS += " " + this.Owner.NodeStyle.NodeCSS;
				}

				if (!String.IsNullOrEmpty(this.Owner.NodeStyle.TextContainerCSS))
				{
					textCSS += " " + this.Owner.NodeStyle.TextContainerCSS;
				}
			}

			if (this.ChildNodes.Count == 0 && this.Owner.LeafNodeStyle != null)
			{
				if (!String.IsNullOrEmpty(this.Owner.LeafNodeStyle.NodeCSS))
				{
					nodeCSS += " " + this.Owner.LeafNodeStyle.NodeCSS;
				}

				if (!String.IsNullOrEmpty(this.Owner.LeafNodeStyle.TextContainerCSS))
				{
					textCSS += " " + this.Owner.LeafNodeStyle.TextContainerCSS;
				}
			}

	
			// Selected nodes get the fixed "selected" class plus the root or leaf selected class
			// when those styles define one.
			if(this.Selected)
			{
				nodeCSS += " " + "selected";

				if (this.Level == 0 && this.Owner.RootNodeStyle != null && !String.IsNullOrEmpty(this.Owner.RootNodeStyle.SelectedNodeCSS))
				{
					nodeCSS += " " + this.Owner.RootNodeStyle.SelectedNodeCSS;
				}

				if (this.ChildNodes.Count == 0 && this.Owner.LeafNodeStyle != null && !String.IsNullOrEmpty(this.Owner.LeafNodeStyle.SelectedNodeCSS))
				{
					nodeCSS += " " + this.Owner.LeafNodeStyle.SelectedNodeCSS;
				}
			}
		

			// Render <li>
			writer.AddAttribute(HtmlTextWriterAttribute.Class, liCSS);
			writer.RenderBeginTag(HtmlTextWriterTag.Li);

			// Render <div>
			if (!String.IsNullOrEmpty(this.ClientID))
			{
				// The id is written only when ClientID was set; otherwise the div has no id.
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			}

			writer.AddAttribute(HtmlTextWriterAttribute.Class, nodeCSS);
			
			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			
			// check whether expand/collape button should be displayed or not
			string icCSS = "ic";

			// icCSS is used only when none of the tree-wide images below applies.
			switch (this.ExpandMode)
			{
				case NodeExpandMode.ClientSide:
					if (this.ChildNodes.Count == 0)
					{
						icCSS += " " + "empty";
					}
					else if (this.Expanded)
					{
						icCSS += " " + "exp";
					}
					else
					{
						icCSS += " " + "col";
					}
					break;

				case NodeExpandMode.ServerSide:
				case NodeExpandMode.ServerSideCallback:
					// For on-demand modes, a childless node still shows the collapsed icon while
					// not expanded. Once it is expanded and still has no children, it shows as
					// empty.
					if (this.ChildNodes.Count == 0)
					{
						if (this.Expanded)
						{
							icCSS += " " + "empty";
						}
						else
						{
							icCSS += " " + "col";
						}
					}
					else
					{
						if (this.Expanded)
						{
							icCSS += " " + "exp";
						}
						else
						{
							icCSS += " " + "col";
						}
					}
					break;
			}

			// Image precedence is leaf image for childless nodes, then expand image when expanded,
			// then collapse image when collapsed. Otherwise the span with the icCSS class is
			// rendered.
			if (!string.IsNullOrEmpty(Owner.LeafNodeImageUrl) && this.ChildNodes.Count == 0)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, Owner.Page.ResolveUrl(Owner.LeafNodeImageUrl));
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "_ic");

				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
			else if (!string.IsNullOrEmpty(Owner.ExpandImageUrl) && this.Expanded)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, Owner.Page.ResolveUrl(Owner.ExpandImageUrl));
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "_ic");

				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
			else if (!string.IsNullOrEmpty(Owner.CollapseImageUrl) && !this.Expanded)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, Owner.Page.ResolveUrl(Owner.CollapseImageUrl));
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "_ic");

				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
			else
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Class, icCSS);
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				writer.RenderEndTag();
			}

			if (!string.IsNullOrEmpty(this.ImageUrl))
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, Owner.Page.ResolveUrl(this.ImageUrl));
				// The tooltip is used as the image alt text as well.
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, this.Tooltip);
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}


			// render div and text inside
			writer.AddAttribute(HtmlTextWriterAttribute.Class, textCSS);

			if (this.Tooltip.Length > 0)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Title, this.Tooltip);
			}
	
			writer.RenderBeginTag(HtmlTextWriterTag.Span);

			bool hasLink = false;

			// render starting tag <a>
			if (NavigateUrl.Length > 0)
			{
				// Fragment links starting with "#" are written unchanged; other URLs are resolved
				// relative to the tree control.
				writer.AddAttribute(HtmlTextWriterAttribute.Href, NavigateUrl.StartsWith("#") ? this.NavigateUrl : owner.ResolveClientUrl(this.NavigateUrl));
				
				writer.AddAttribute(HtmlTextWriterAttribute.Target, this.Target);
				
				writer.RenderBeginTag(HtmlTextWriterTag.A);

				hasLink = true;
			}

			// Text is HTML-encoded, so markup in Text appears as literal characters.
			writer.WriteEncodedText(this.Text);

			// render ending tag </a>
			if (hasLink)
			{
				writer.RenderEndTag();
			}

			// render ending tag </span>
			writer.RenderEndTag();

			
			// render ending tag </div>
			writer.RenderEndTag();

			// render child nodes and ending tag </li>
			if (renderChildren)
			{
				// Client-side nodes always emit their children, which are hidden or shown by CSS
				// on the client. Other modes emit children only when expanded, since collapsed
				// children are loaded later.
				if (this.ExpandMode == NodeExpandMode.ClientSide && this.ChildNodes.Count > 0 ||
					this.ExpandMode != NodeExpandMode.ClientSide && this.Expanded && this.ChildNodes.Count > 0)
				{
					this.RenderChildren(writer);
				}
			}

			// Closes the li opened above; the child ul must be written before this so it nests
			// inside the li.
			writer.RenderEndTag();
		}

		internal void RenderChildren(HtmlTextWriter writer)
		{
			// The ul class follows the same root-or-node style precedence as Render.
			string subNodeContainerCSS = "obUl subnode";

			if (this.Level == 0 && this.Owner.RootNodeStyle != null && !String.IsNullOrEmpty(this.Owner.RootNodeStyle.SubNodeContainerCSS))
			{
				subNodeContainerCSS += " " + this.Owner.RootNodeStyle.SubNodeContainerCSS;
			}
			else if (this.Owner.NodeStyle != null && !String.IsNullOrEmpty(this.Owner.NodeStyle.SubNodeContainerCSS))
			{
				subNodeContainerCSS += " " + this.Owner.NodeStyle.SubNodeContainerCSS;
			}

			writer.AddAttribute(HtmlTextWriterAttribute.Class, subNodeContainerCSS);

			// Expanded branches are forced visible inline; collapsed client-side branches rely on
			// the stylesheet to stay hidden.
			if (this.Expanded)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Style, "display:block");
			}

			writer.RenderBeginTag(HtmlTextWriterTag.Ul);

			for (int i = 0; i < this.ChildNodes.Count; i++)
			{
				Node n = ChildNodes[i];

				// Passing isLast lets the child pick Last position even when it is also index 0.
				bool isLast = i == this.ChildNodes.Count - 1;

				n.Render(writer, i, isLast);
			}

			writer.RenderEndTag(); // </ul>
		}

		/// <summary>
		/// DataBound and DataPath have public getters only; these internal setters write the same
		/// view-state keys.
		/// </summary>
		internal void SetDataBound(bool dataBound)
		{
			ViewState["DataBound"] = dataBound;
		}

        internal void SetDataItem(object dataItem)
        {
            this._dataItem = dataItem;
        }

		internal void SetDataPath(string dataPath)
		{
			ViewState["DataPath"] = dataPath;
		}

		internal void SetDirty()
		{
			// Marking the whole bag dirty makes every stored value save, even values set before
			// tracking began. The flag is passed down through the child collection.
			this.ViewState.SetDirty(true);

			if (this.ChildNodes.Count > 0)
			{
				this.ChildNodes.SetDirty();
			}
		}

		/// <summary>
		/// Assigns the tree to this node and, recursively, to every descendant.
		/// </summary>
		internal void SetOwner(Tree owner)
		{
			this.owner = owner;

            // delayed select actions via Selected property set before Owner assignment
            if (this._selectDesired == 1)
            {
                _selectDesired = 0;
                this.Selected = true;
            }
            else if (this._selectDesired == -1)
            {
                _selectDesired = 0;
                this.Selected = false;
            }
            
            // Set by NotifyOwner when view state loaded a node that had no owner yet; the
            // selection is reported to the tree once one is known.
            if (this.modifySelectedNodes && this.owner != null)
			{
				this.modifySelectedNodes = false;

				if (this.Selected)
				{
					this.Owner.SetSelectedNode(this);
				}
			}

			foreach (Node n in this.ChildNodes)
			{
				n.SetOwner(this.owner);
			}
		}

		internal void SetParent(Node parent)
		{
			this.parent = parent;
		}
		
		internal void SetSelected(bool value)
		{
			// The stored value is written first, so Selected reads correctly even before the tree
			// is told.
			ViewState["Selected"] = value;
            if (owner == null)
            {
                this._selectDesired = value ? 1 : -1;
            }
		}

		protected virtual object Clone()
		{
			// Makes a deep copy of the settings listed below and of all child nodes. ClientID,
			// Populated, DataBound, DataPath, DataItem, owner and parent are not copied.
			Node n = new Node();

			n.Expanded = this.Expanded;
			n.ImageUrl = this.ImageUrl;
			n.NavigateUrl = this.NavigateUrl;
			n.SelectMode = this.SelectMode;
			n.ExpandMode = this.ExpandMode;
			// The clone has no owner yet, so this only records a pending selection, which SetOwner
			// applies later.
			n.Selected = this.Selected;
			n.Target = this.Target;
			n.Text = this.Text;
			n.Value = this.Value;
			n.AllowDrag = this.AllowDrag;
			n.AllowDrop = this.AllowDrop;
			n.AllowEdit = this.AllowEdit;
			n.CssClass = this.CssClass;
			n.Tooltip = this.Tooltip;

			foreach (Node child in this.ChildNodes)
			{
				n.ChildNodes.Add((Node)child.Clone());
			}

			return n;
		}

		protected V GetPropertyValue<V>(string propertyName, V nullValue)
		{
			// A missing key yields the supplied default; a stored value of a different type makes
			// the cast throw.
			if (ViewState[propertyName] == null)
			{
				return nullValue;
			}

			return (V)ViewState[propertyName];
		} 

		protected virtual void LoadViewState(object state)
		{
			// Expects the two-slot array produced by SaveViewState; a null state leaves the node
			// unchanged.
			object[] values = (object[])state;

			if (values != null)
			{
				if (values[0] != null)
				{
					((IStateManager)this.ViewState).LoadViewState(values[0]);

					// Restored selection must be pushed to the tree, or to a pending flag when no
					// owner exists yet.
					this.NotifyOwner();
				}

				if (values[1] != null)
				{
					((IStateManager)this.ChildNodes).LoadViewState(values[1]);
				}
			}
		}

		protected virtual object SaveViewState()
		{
			// Slot 0 holds the node's own bag and slot 1 holds the children. The fields are read
			// directly so that saving never creates an empty bag or collection.
			object[] values = new object[2];

			if (this.viewState != null)
			{
				values[0] = ((IStateManager)this.viewState).SaveViewState();
			}

			if (this.childNodes != null)
			{
				values[1] = ((IStateManager)this.childNodes).SaveViewState();
			}

			// Returning null when nothing changed lets the containing collection skip this node
			// entirely.
			if (values[0] == null && values[1] == null)
			{
				return null;
			}

			return values;
		}

		protected void SetPropertyValue<V>(string propertyName, V value)
		{
			ViewState[propertyName] = value;
		}

		protected void TrackViewState()
		{
			// A bag created after this point starts tracking at creation; see the ViewState
			// property.
			this.isTrackingViewState = true;
			
			if (this.viewState != null)
			{
				((IStateManager)this.viewState).TrackViewState();
			}

			if (this.childNodes != null)
			{
				((IStateManager)this.childNodes).TrackViewState();
			}
		}

		private NodePosition GetNodePosition(int index, bool isLast)
		{
			// isLast takes priority over index 0, so a single child is Last, not First.
			if (isLast) 
			{
				return NodePosition.Last;
			}
			else if (index == 0)
			{
				return NodePosition.First;
			}
			else
			{
				return NodePosition.Middle;
			}
		}

		private void NotifyOwner()
		{
			// Without an owner the notification is deferred to SetOwner.
			if (this.owner == null)
			{
				this.modifySelectedNodes = true;
			}
			else
			{
				object value = ViewState["Selected"];

				if (value != null && (bool)value)
				{
					this.Owner.SetSelectedNode(this);
				}
			}
		}

		private void SetExpandedRecursive(bool value)
		{
			// Each node is set through Expanded, so each one's view state records the change.
			this.Expanded = value;

			if (this.ChildNodes.Count > 0)
			{
				for (int i = 0; i < this.ChildNodes.Count; i++)
				{
					this.ChildNodes[i].SetExpandedRecursive(value);
				}
			}
		}


		// Properties
		[Description("Indicating whether the node is alowed to drag")]
		[DefaultValue(true)]
		public bool AllowDrag
		{
			get
			{
				return GetPropertyValue<bool>("AllowDrag", true);
			}
			set
			{
				SetPropertyValue<bool>("AllowDrag", value);
			}
		}

		[DefaultValue(null)]
		[Description("Indicating whether the node is alowed to drag")]
		public string ClientID
		{
			get
			{
				return GetPropertyValue<string>("ClientID", null);
			}
			set
			{
				SetPropertyValue<string>("ClientID", value);
			}
		}
	
		[Description("Indicating whether other nodes can be dropped in this node")]
		[DefaultValue(true)]
		public bool AllowDrop
		{
			get
			{
				return GetPropertyValue<bool>("AllowDrop", true);
			}
			set
			{
				SetPropertyValue<bool>("AllowDrop", value);
			}
		}

		[Description("Indicating whether the node is editable or not")]
		[DefaultValue(true)]
		public bool AllowEdit
		{
			get
			{
				return GetPropertyValue<bool>("AllowEdit", true);
			}
			set
			{
				SetPropertyValue<bool>("AllowEdit", value);
			}
		}

		/// <summary>
		/// Created on first access with this node as its parent, so nodes added to it belong to
		/// this node.
		/// </summary>
		[DefaultValue(null), PersistenceMode(PersistenceMode.InnerDefaultProperty), Browsable(false), Description("The child nodes of the node"), MergableProperty(false)]
		public NodeCollection ChildNodes
		{
			get
			{
				if (this.childNodes == null)
				{
					this.childNodes = new NodeCollection(this);
				}
				return this.childNodes;
			}
		}

		[DefaultValue(""), Description("The CSS class name for the node.")]
		public string CssClass
		{
			get
			{
				return GetPropertyValue<string>("CssClass", String.Empty);
			}
			set
			{
				SetPropertyValue<string>("CssClass", value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(false), Browsable(false)]
		public bool DataBound
		{
			// Defaults to false for nodes that were never data-bound.
			get
			{
				object o = ViewState["DataBound"];

				if (o == null)
				{
					return false;
				}

				return (bool)o;
			}
		}

		[DefaultValue(null), Browsable(false)]
		public object DataItem
		{
			get { return this._dataItem; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(""), Browsable(false)]
		public string DataPath
		{
			get
			{
				string dataPath = (string)ViewState["DataPath"];

				if (dataPath == null)
				{
					return String.Empty;
				}

				return dataPath;
			}
		}

		[Description("indicating whether the node is expanded"), DefaultValue(false)]
		public bool Expanded
		{
			get
			{
				return GetPropertyValue<bool>("Expanded", false);
			}
			set
			{
				SetPropertyValue<bool>("Expanded", value);
			}
		}
		
		[Description("The expand mode of the node"), DefaultValue(NodeExpandMode.ClientSide)]
		public NodeExpandMode ExpandMode
		{
			get
			{
				return GetPropertyValue<NodeExpandMode>("ExpandMode", NodeExpandMode.ClientSide);
			}
			set
			{
				SetPropertyValue<NodeExpandMode>("ExpandMode", value);
			}
		}

		[DefaultValue(""), Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)), UrlProperty()]
		[Description("The image is used for the node."), Category("Appearance")]
		public string ImageUrl
		{
			get
			{
				return GetPropertyValue<string>("ImageUrl", String.Empty);
			}
			set
			{
				SetPropertyValue<string>("ImageUrl", value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Description("The level of the node")]
		public int Level
		{
			get
			{
				// Counts ancestors: a node whose parent is the root node has one ancestor, so -1 +
				// 1 = 0. Without an owner or parent the value stays -1 and is not cached, so a
				// later call can compute it. Once computed, it is not recalculated.
				if (this.level == -1 && this.owner != null && this.Parent != null)
				{
					Node n = this.Parent;

					while (n != null)
					{
						this.level++;

						n = n.Parent;
					}
				}

				return this.level;
			}
		}

		[DefaultValue(""), Description("The navigate URL to navigate when the node is clicked."), UrlProperty, Editor(typeof(UrlEditor), typeof(UITypeEditor))]
		public string NavigateUrl
		{
			get
			{
				return GetPropertyValue<string>("NavigateUrl", String.Empty);
			}
			set
			{
				SetPropertyValue<string>("NavigateUrl", value);
			}
		}

		/// <summary>
		/// Text shown on hover as the title of the text span and used as the image alt text.
		/// </summary>
		[DefaultValue(""), Description("The tooltip when the node is hovered."), UrlProperty, Editor(typeof(UrlEditor), typeof(UITypeEditor))]
		public string Tooltip
        {
			get
			{
				return GetPropertyValue<string>("Tooltip", String.Empty);
			}
			set
			{
				SetPropertyValue<string>("Tooltip", value);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Node Parent
		{
			get { return this.parent; }
		}

		[DefaultValue(false), Description("Indicating whether this node is selected")]
		public bool Selected
		{
			// Read from view state only; the owner's selected-node lists are kept in step by the
			// setter.
			get
			{
				return GetPropertyValue<bool>("Selected", false);
			}
			set 
			{
				this.SetSelected(value);
				// SetSelected already records the pending value when owner is null; this repeats
				// that step.
				if (this.owner == null)
				{
                    this._selectDesired = value ? 1 : -1;
                }
                else
				{
					if (value)
					{
						this.owner.SetSelectedNode(this);
					}
					else if (this == this.owner.SelectedNode || this.Owner.SelectedNodes.Contains(this))
					{
						this.owner.SetUnSelectedNode(this);
					}
				}
			}
		}

		[DefaultValue(NodeSelectMode.Select), Description("The select mode for the node")]
		public NodeSelectMode SelectMode
		{
			get
			{
				return GetPropertyValue<NodeSelectMode>("SelectMode", NodeSelectMode.Select);
			}
			set
			{
				SetPropertyValue<NodeSelectMode>("SelectMode", value);
			}
		}

		[DefaultValue(""), Description("The target window or frame")]
		public string Target
		{
			get
			{
				return GetPropertyValue<string>("Target", String.Empty);
			}
			set
			{
				SetPropertyValue<string>("Target", value);
			}
		}

		[DefaultValue(""), Description("The text of the node.")]
		public string Text
		{
			get
			{
				return GetPropertyValue<string>("Text", String.Empty);
			}
			set
			{
				SetPropertyValue<string>("Text", value);
			}
		}

		[DefaultValue(""), Description("The string value of custom data associated with the node")]
		public string Value
		{
			get
			{
				return GetPropertyValue<string>("Value", String.Empty);
			}
			set
			{
				SetPropertyValue<string>("Value", value);
			}
		}

		bool IStateManager.IsTrackingViewState
		{
			get { return this.IsTrackingViewState; }
		}

		internal string HierarchicalIndex
		{
			get
			{
                // Builds the path from the top down: for example, the third child of the second
                // top-level node gives "1:2". The walk stops at the root node, whose level stays
                // -1.
                List<string> parentIndexes = new List<string>();

                Node n = this;
                while (n != null && n.Level != -1)
				{
                    // Uses the position in the parent's collection, so the index changes when
                    // siblings are inserted or removed.
                    parentIndexes.Insert(0, n.Parent.ChildNodes.IndexOf(n).ToString());
					n = n.Parent;
				}

                return string.Join(":", parentIndexes.ToArray());
			}
		}

		internal Tree Owner
		{
			get { return this.owner; }
		}

		internal bool Populated
		{
			// Stored in view state so a node loaded on demand keeps the flag across postbacks.
			get
			{
				return GetPropertyValue<bool>("Populated", false);
			}
			set
			{
				SetPropertyValue<bool>("Populated", value);
			}
		}

		protected bool IsTrackingViewState
		{
			get { return this.isTrackingViewState; }
		}

		private StateBag ViewState
		{
			get
			{
				if (this.viewState == null)
				{
					this.viewState = new StateBag();

					// A bag created after TrackViewState was called starts tracking at once, so
					// changes made to it are saved.
					if (this.isTrackingViewState)
					{
						((IStateManager)this.viewState).TrackViewState();
					}
				}

				return this.viewState;
			}
		}
	}
}
