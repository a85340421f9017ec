/*
 * Gathers the tree's internal helper types. A static table maps three theme names to preset
 * objects; each preset adjusts the tree and names one embedded stylesheet. Plain data classes
 * carry node state: which nodes are expanded or selected, on-demand records, per-node client data,
 * and one postback payload type per action, all sharing the type tag from NodePostbackArgs.
 * NodeDropTarget keeps its values in a lazily created StateBag so that drop targets survive
 * postbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using Microsoft.Win32;
using System.Security.Permissions;

namespace Obout.Ajax.UI.TreeView
{
	#region Used Classes and Enums
	internal class AutoFormats : Hashtable
	{
		private static Hashtable list;
		/// <summary>
		/// Runs once, when the class is first used. The keys are stored in lower case so that
		/// lookups can lower the caller's name.
		/// </summary>
		static AutoFormats()
		{
			list = new Hashtable();
			list.Add("default", new OboutTreeDefaultAutoFormat());
			list.Add("msdn", new OboutTreeMSDNAutoFormat());
			list.Add("vista", new OboutTreeVistaAutoFormat());
		}

		internal static IOboutTreeAutoFormat GetAutoFormat(string name)
		{
			// Lookup ignores case through ToLower, so "Default" finds the "default" entry. An
			// unknown name yields null because a Hashtable returns null for a missing key, and a
			// null name throws.
			return (IOboutTreeAutoFormat)list[name.ToLower()];
		}
	}

	internal class ClientStateHelper
	{
		private OnDemandLog[] onDemandState;
		private NodeStatePair[] selected;
		private NodeStatePair[] _expanded;
		#region Properties

		/// <summary>
		/// Never returns null: an unset list becomes an empty array on first read, so callers can
		/// loop without a check. Selected does the same, while OnDemandState has no such default
		/// and may be null.
		/// </summary>
		public NodeStatePair[] Expanded {
			get {
				if(this._expanded ==  null) {
					this._expanded = new NodeStatePair[0];
				}
				return _expanded;
			}
			set {
				_expanded = value;
			}
		}
		public OnDemandLog[] OnDemandState {
			get { return onDemandState; }
			set { onDemandState = value; }
		}
		public NodeStatePair[] Selected {
			get {
				if(this.selected ==  null) {
					this.selected = new NodeStatePair[0];
				}
				return selected;
			}
			set {
				selected = value;
			}
		}
		#endregion
	}
	/// <summary>
	/// One node's flag keyed by its index string, used for both the expanded and the selected
	/// lists.
	/// </summary>
	internal class NodeStatePair
	{
		#region Properties
		private string index;
		private bool value;

		public string Index {
			get { return index; }
			set { index = value; }
		}
		public bool Value {
			get { return value; }
			set { this.value = value; }
		}

		#endregion

	}


	/// <summary>
	/// Pairs a node index with a name-to-value map that SortedList keeps ordered by key.
	/// </summary>
	internal class NodeClientData
	{
		#region Private Fields
		private SortedList<string, object> data;
		private string index;
		#endregion

		#region Constructor
		public NodeClientData(string index, SortedList<string, object> data)
		{
			Index = index;
			Data = data;
		}
		#endregion

		#region Public Properties
		public SortedList<string, object> Data {
			get {
				return data;
			}
			set {
				data = value;
			}
		}
		public string Index {
			get {
				return index;
			}
			set {
				index = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Base for the per-action postback payloads, holding only the shared type tag.
	/// </summary>
	internal class NodePostbackArgs
	{
		#region Private Fields
		private PostbackArgsType _type;
		#endregion

		#region Public Properties
		public PostbackArgsType type {
			get { return _type; }
			set { _type = value; }
		}
		#endregion
	}
	/// <summary>
	/// Identifies a drop by the index strings of the dragged node and the target node, and by the
	/// id of the receiving control.
	/// </summary>
	internal class NodeDropPostbackArgs : NodePostbackArgs
	{
		#region Private Fields
		private string _sourceNodeIndex;
		private string _targetControlId;
		private string _targetNodeIndex;
		#endregion


		#region Public Properties
		public string sourceNodeIndex {
			get { return _sourceNodeIndex; }
			set { _sourceNodeIndex = value; }
		}
		public string targetControlId {
			get { return _targetControlId; }
			set { _targetControlId = value; }
		}
		public string targetNodeIndex {
			get { return _targetNodeIndex; }
			set { _targetNodeIndex = value; }
		}
		#endregion
	}
	[Serializable]
	[AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
	internal class NodeDropTarget : IStateManager
	{
		private bool _isTrackingViewState;
		private StateBag _viewState;
		#region Constructor
		public NodeDropTarget()
		{
		}
		/// <summary>
		/// Stores the target under clientId; serverId is left unset and reads as null.
		/// </summary>
		public NodeDropTarget(NodeDropTargetType type, object target)
		{
			clientId = target;
			this.type = type;
		}
		#endregion

		#region Public Properties
		public object clientId {
			get { return ViewState["clientId"]; }
			set { ViewState["clientId"] = value; }
		}
		public object serverId {
			get { return ViewState["serverId"]; }
			set { ViewState["serverId"] = value; }
		}
		public NodeDropTargetType type {
			// The cast unboxes the stored enum, so type must have been set, by the constructor or
			// the setter, before it is read.
			get { return (NodeDropTargetType)ViewState["type"]; }
			set { ViewState["type"] = value; }
		}
		#endregion

		#region IStateManager Members

		bool IStateManager.IsTrackingViewState {
			get { return _isTrackingViewState; }
		}

		private StateBag ViewState {
			get {
				if (_viewState == null) {
					_viewState = new StateBag();
					if (_isTrackingViewState)
						((IStateManager)_viewState).TrackViewState();
				}
				return _viewState;
			}
		}

		void IStateManager.LoadViewState(object state)
		{
			if (state != null)
				((IStateManager)ViewState).LoadViewState(state);
		}
		object IStateManager.SaveViewState()
		{
			if (_viewState != null)
				return ((IStateManager)_viewState).SaveViewState();

			return null;
		}
		void IStateManager.TrackViewState()
		{
			_isTrackingViewState = true;
			if (_viewState != null)
				((IStateManager)_viewState).TrackViewState();
		}
		#endregion
		#region Internal Methods
		internal void SetDirty()
		{
			// Goes through the lazy property, so it works even if no value has been stored yet. It
			// marks every entry to be saved.
			this.ViewState.SetDirty(true);
		}
		#endregion
	}
	internal class NodeEditPostbackArgs : NodePostbackArgs
	{
		#region Private Fields
		private string newText;
		private string nodeIndex;
		#endregion

		#region Public Properties
		public string NewText {
			get { return newText; }
			set { newText = value; }
		}
		public string NodeIndex {
			get { return nodeIndex; }
			set { nodeIndex = value; }
		}
		#endregion
	}
	/// <summary>
	/// Payload for expanding a node. Along with the node index it carries the node's selected flag,
	/// the on-demand records and a total node count.
	/// </summary>
	internal class NodeExpandPostbackArgs : NodePostbackArgs
	{
		#region Private Fields
		private string nodeIndex;
		private OnDemandLog[] onDemandState;
		private bool isSelected;
		private int totalNodesNumber;
		#endregion

		#region Public Properties
		public int TotalNodesNumber {
			get { return totalNodesNumber; }
			set { totalNodesNumber = value; }
		}
		public string NodeIndex {
			get { return nodeIndex; }
			set { nodeIndex = value; }
		}
		public bool IsSelected {
			get { return isSelected; }
			set { isSelected = value; }
		}
		public OnDemandLog[] OnDemandState {
			get { return onDemandState; }
			set { onDemandState = value; }
		}
		#endregion
	}
	internal class NodeSelectedPostbackArgs : NodePostbackArgs
	{
		#region Private Fields
		private string nodeIndex;
		#endregion

		#region Public Properties
		public string NodeIndex {
			get { return nodeIndex; }
			set { nodeIndex = value; }
		}
		#endregion
	}
	/// <summary>
	/// A string index and string value pair, one per node in the on-demand records.
	/// </summary>
	internal class OnDemandLog
	{
		#region Private Fields
		private string index;
		private string value;
		#endregion

		#region Public Properties
		public string Index {
			get { return index; }
			set { index = value; }
		}
		public string Value {
			get { return value; }
			set { this.value = value; }
		}
		#endregion
	}
	#endregion
	#region AutoFormat classes
	internal class OboutTreeDefaultAutoFormat : IOboutTreeAutoFormat
	{
		/// <summary>
		/// The default theme changes no settings and only contributes its stylesheet.
		/// </summary>
		public void Apply(Tree ctl)
		{

		}

		public List<string> GetCSSReference()
		{
			// Builds a new list on every call, so a caller may add to it without affecting the
			// results of other calls.
			return new List<string>() { "Obout.Ajax.UI.TreeView.Style.Default.default.css" };
		}
	}

	internal class OboutTreeMSDNAutoFormat : IOboutTreeAutoFormat
	{
		public void Apply(Tree ctl)
		{
			// Turns ShowLines off; the third theme does the same.
			ctl.ShowLines = false;
		}

		public List<string> GetCSSReference()
		{
			return new List<string>() { "Obout.Ajax.UI.TreeView.Style.MSDN.msdn.css" };
		}
	}

	internal class OboutTreeVistaAutoFormat : IOboutTreeAutoFormat
	{
		public void Apply(Tree ctl)
		{
			ctl.ShowLines = false;
		}

		public List<string> GetCSSReference()
		{
			return new List<string>() { "Obout.Ajax.UI.TreeView.Style.Vista.vista.css" };
		}
	}
	#endregion
}
