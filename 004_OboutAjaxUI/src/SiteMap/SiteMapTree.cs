using System;
using System.Collections.Generic;
using System.Web.UI;
using Obout.Ajax.UI.TreeView;

namespace Obout.Ajax.UI.SiteMap {
	/// <summary>
	/// SiteMapTree class
	/// </summary>
	[ClientScriptResource("Obout.Ajax.UI.SiteMap.SiteMapTree", "Obout.Ajax.UI.SiteMap.SiteMap.js")]
	public class SiteMapTree : Tree {

		internal SiteMapTree() {
        }

		internal SiteMapTree Clone() {
			return (SiteMapTree)(object)base.Clone();
		}

		/// <summary>
		/// Indicates the data binding
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public sealed override NodeBindingCollection DataBindings {
			get {
				return new NodeBindingCollection();
			}
		}

		/// <summary>
		/// Whether to enable drag-n-drop functionality
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		public sealed override bool EnableDragAndDrop {
			get {
				return false;
			}
			set {
				base.EnableDragAndDrop = value;
			}
		}

		/// <summary>
		/// Whether to enable keyboard navigation
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		public override bool EnableKeyBoardSupport {
			get {
				return false;
			}
		}

		/// <summary>
		/// Whether to enable multinode selection
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		public sealed override bool EnableMultiNodeSelection {
			get {
				return false;
			}
			set {
				base.EnableMultiNodeSelection = value;
			}
		}

		/// <summary>
		/// Indicates whether a Node within a Tree control is currently selected
		/// </summary>
		public override Node SelectedNode {
			get {
				if (!this.EnableNodeSelection) {
					return null;
				}
				return base.SelectedNode;
			}
		}

		/// <summary>
		/// Indicates whether a Node within a Tree control is currently selected for the inner purpose
		/// </summary>
		internal Node BaseSelectedNode {
			get {
				return base.SelectedNode;
			}
		}

		/// <summary>
		/// Gets the collection of nodes currently selected for this Tree
		/// </summary>
		public override List<Node> SelectedNodes {
			get {
				if (!this.EnableNodeSelection) {
					return (new List<Node>());
				}
				return base.SelectedNodes;
			}
		}

		/// <summary>
		/// Indicating whether to enable node selection functionality
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Indicating whether to enable node selection functionality")]
		[System.ComponentModel.DefaultValue(false)]
		public virtual bool EnableNodeSelection {
			get {
				return GetPropertyValue<bool>("EnableNodeSelection", false);
			}
			set {
				SetPropertyValue<bool>("EnableNodeSelection", value);
			}
		}

		/// <summary>
		/// Indicating whether to enable leaf nodes functionality only
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Indicating whether to enable leaf nodes functionality only")]
		[System.ComponentModel.DefaultValue(false)]
		public virtual bool EnableLeavesOnly {
			get {
				return GetPropertyValue<bool>("EnableLeavesOnly", false);
			}
			set {
				SetPropertyValue<bool>("EnableLeavesOnly", value);
			}
		}

		/// <summary>
		/// Whether to enable expand/collapse ability for the tree nodes
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Whether to enable expand/collapse ability for the tree nodes")]
		[System.ComponentModel.DefaultValue(false)]
		public virtual bool ExpandCollapseEnabled {
			get {
				return GetPropertyValue<bool>("ExpandCollapseEnabled", false);
			}
			set {
				SetPropertyValue<bool>("ExpandCollapseEnabled", value);
			}
		}

		public override bool EnableViewState {
			get {
				//SiteMapTree view state is disabled, because it is not needed.
				//This increases performance of the page
				return false;
			}
		}

		protected override void OnPreRender(EventArgs e) {
			if (this.BaseSelectedNode != null) {
				if (!this.EnableNodeSelection || (this.EnableLeavesOnly && (this.BaseSelectedNode.ChildNodes.Count > 0))) {
					//if EnableNodeSelection is set to false, the selected node will be unselected
					//if EnableLeavesOnly is set to true, then only leaves can be selected
					//so if selected node is not a leaf,
					// then selection should be removed
					this.BaseSelectedNode.Selected = false;
					if (!this.EnableNodeSelection) {
						//if node selection is disabled,
						//then the selected node is also marked as unselected
						this.SetUnSelectedNode(this.BaseSelectedNode);
					}
				}
			}
			if (!this.ExpandCollapseEnabled) {
				this.ExpandImageUrl = this.Page.ClientScript.GetWebResourceUrl(typeof(FileUpload.FileUpload), "Obout.Ajax.UI.HTMLEditor.Images.ed_1x1.gif");
				this.CollapseImageUrl = this.Page.ClientScript.GetWebResourceUrl(typeof(FileUpload.FileUpload), "Obout.Ajax.UI.HTMLEditor.Images.ed_1x1.gif");
			}
			base.OnPreRender(e);
		}

		protected override void DescribeComponent(ScriptComponentDescriptor descriptor) {
			if (this.EnableNodeSelection) {
				descriptor.AddProperty("enableNodeSelection", this.EnableNodeSelection);
			}
			if (this.EnableLeavesOnly) {
				descriptor.AddProperty("enableLeavesOnly", this.EnableLeavesOnly);
			}
			if (this.ExpandCollapseEnabled) {
				descriptor.AddProperty("expandCollapseEnabled", this.ExpandCollapseEnabled);
			}
			base.DescribeComponent(descriptor);
		}

		/// <summary>
		/// Bind the data specified from the source stored in DataSource. Used internally. 
		/// </summary>
		internal new void PerformDataBinding() {
			base.PerformDataBinding();
		}
	}
}
