/*
 * Holds the ordered nodes of one level of the tree: the children of a node, or a level with no
 * owning node. Adding or removing keeps each node's parent and tree references in step. Every
 * Insert, Remove and Clear is appended to a log, and SaveViewState writes the tracked log entries
 * as a comma-separated "type:index" string followed by each node's own state. On postback,
 * LoadViewState replays that log with blank nodes and then loads per-node state by position, so
 * the page must first rebuild the collection in the same initial shape. A version counter, bumped
 * on each change, makes open enumerators fail once the collection is modified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.TreeView
{
    /// <summary>
    /// The collection containing all the nodes that are part of this OboutTreeView control.
    /// </summary>
	[AspNetHostingPermissionAttribute(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
	public sealed class NodeCollection : ICollection, System.Collections.IEnumerable, 
		IStateManager
    {
		/// <summary>
		/// Set by TrackViewState; decides whether new nodes are tracked and whether new log entries
		/// count as saveable.
		/// </summary>
		bool _isTrackingViewState;
		List<Node> _list;
		/// <summary>
		/// Change history replayed on postback; created on first use through the Log property.
		/// </summary>
		List<LogItem> _log;
		/// <summary>
		/// The node whose children these are. When null, added nodes are detached from their old
		/// place but get no new parent or tree.
		/// </summary>
		Node _owner;
		/// <summary>
		/// When false, AddAt and RemoveAt only change the list and leave parent links and selection
		/// alone; both public constructors pass true.
		/// </summary>
		bool _updateParent;
		/// <summary>
		/// Incremented on every insert, removal and clear; enumerators compare against it to detect
		/// changes.
		/// </summary>
		int _version;

        /// <summary>
        /// Default constructor.
        /// </summary>
		public NodeCollection()
			: this(null, true)
		{
		}

        /// <summary>
        /// Construct a NodeCollection that belongs to a Node.
        /// </summary>
        /// <param name="owner"></param>
		public NodeCollection(Node owner)
			: this(owner, true)
		{
		}

		internal NodeCollection(Node owner, bool updateParent)
		{
			_owner = owner;
			_list = new List<Node>();
			_updateParent = updateParent;
		}

		#region Properties
		/// <summary>
		/// Gets the number of nodes in the collection.
		/// </summary>
		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether the collection is synchronized.
		/// </summary>
		public bool IsSynchronized
		{
			get { return ((ICollection)_list).IsSynchronized; }
		}


		/// <summary>
		/// Gets an object that can be used to synchronize the collection.
		/// </summary>
		public object SyncRoot
		{
			get { return ((ICollection)_list).SyncRoot; }
		}
		bool IStateManager.IsTrackingViewState
		{
			get { return _isTrackingViewState; }
		}
		/// <summary>
		/// Created lazily, so a collection that never changes carries no log.
		/// </summary>
		List<LogItem> Log
		{
			get
			{
				if (_log == null)
				{
					_log = new List<LogItem>();
				}
				return _log;
			}
		}

		/// <summary>
		/// Gets the node located at the specified index.
		/// </summary>
		/// <param name="index">The index of the node to get.</param>
		/// <returns>The node located at the specified index.</returns>
		public Node this[int index]
		{
			get
			{
				return _list[index];
			}
		}
		#endregion

		/// <summary>
		/// Returns the node that matches the conditions defined by a specified predicate.
		/// </summary>
		/// <param name="predicate">The predicate used to define the search criteria.</param>
		/// <returns>The node that matches the specified conditions.</returns>
		public Node FindNode(Predicate<Node> predicate)
		{
			return FindNode(predicate, true);
		}

		/// <summary>
		/// Returns the node that matches the conditions defined by a specified predicate.
		/// </summary>
		/// <param name="predicate">The predicate used to define the search criteria.</param>
		/// <param name="includeChildNodes">Indicates whether to include child nodes.</param>
		/// <returns>The node that matches the specified conditions.</returns>
		public Node FindNode(Predicate<Node> predicate, bool includeChildNodes)
		{
			if (predicate == null)
			{
				throw new ArgumentNullException("predicate");
			}
			// Depth-first pre-order search using an explicit stack. Items are pushed in reverse so
			// the first one pops first, and each node's children are pushed in reverse after it is
			// tested. For top-level A with children B and C, followed by D, the order is A, B, C,
			// D. The first match is returned, or null if none matches.
			Stack<Node> all = new Stack<Node>();
			for (int i = Count - 1; i >= 0; i--)
			{
				all.Push(this[i]);
			}
			while (all.Count > 0)
			{
				Node current = all.Pop();
				if (predicate(current))
				{
					return current;
				}
				if (includeChildNodes)
				{
					for (int j = current.ChildNodes.Count - 1; j >= 0; j--)
					{
						all.Push(current.ChildNodes[j]);
					}
				}
			}
			return null;
		}

		#region Methods
		/// <summary>
		/// Appends the specified node to the end of the collection.
		/// </summary>
		/// <param name="child">The node to append to the collection.</param>
		public void Add(Node child)
		{
			// Appending is insertion at Count, so it gets the same detaching, reparenting and
			// logging as AddAt.
			AddAt(Count, child);
		}

		/// <summary>
		/// Inserts the specified node into the collection at the specified location.
		/// </summary>
		/// <param name="index">The location at which to insert the node.</param>
		/// <param name="child">The node to insert into the collection.</param>
		public void AddAt(int index, Node child)
		{
			if (_updateParent) {
				// A node must leave its current place before joining this one. A top-level node
				// (owner set, no parent) is removed from its tree's Nodes, and a child is removed
				// from its parent's ChildNodes. Without this the same node would sit in two
				// collections.
				if (child.Owner != null && child.Parent == null) {
					child.Owner.Nodes.Remove(child);
				}
				if (child.Parent != null) {
					child.Parent.ChildNodes.Remove(child);
				}
				// Adopts this collection's node as parent and that node's tree as owner.
				if (_owner != null) {
					child.SetParent(_owner);
					child.SetOwner(_owner.Owner);
				}
			}
			// Index may equal Count for an append; List.Insert throws for anything outside
			// 0..Count.
			_list.Insert(index, child);
			_version++;
			// A node added after tracking began is tracked and marked fully dirty. Its replayed
			// counterpart on postback starts blank and needs every value from saved state.
			if (_isTrackingViewState)
			{
				((IStateManager)child).TrackViewState();
				child.SetDirty();
			}
			// Each entry records whether tracking was on when it was made, and only those entries
			// are saved. Earlier entries describe the initial shape that the page rebuilds itself.
			Log.Add(new LogItem(LogItemType.Insert, index, _isTrackingViewState));
		}

		/// <summary>
		/// Removes all nodes from the collection.
		/// </summary>
		public void Clear()
		{
			if (Count != 0)
			{
				// If the tree's selected node is one of these nodes or lies below one, walking up
				// from it finds the match and the selection is cleared before the nodes are
				// detached.
				if (_owner != null && _owner.Owner != null)
				{
					Tree tree = _owner.Owner;
					for (Node parent = tree.SelectedNode; parent != null; parent = parent.Parent)
					{
						if (Contains(parent))
						{
							tree.SetSelectedNode(null);
							break;
						}
					}
				}
				// Parent links are cleared; owner references are left as they were.
				foreach (Node child in _list)
				{
					child.SetParent(null);
				}
				_list.Clear();
				_version++;
				// Once tracking, earlier log entries are dropped because this Clear supersedes
				// them, and the saved log starts with it. Before tracking, the old untracked
				// entries are kept.
				if (_isTrackingViewState)
				{
					Log.Clear();
				}
				Log.Add(new LogItem(LogItemType.Clear, 0, _isTrackingViewState));
			}
		}

		/// <summary>
		/// Determines whether the specified value is in the collection.
		/// </summary>
		/// <param name="node">The value to find in the collection.</param>
		/// <returns>A value indicating whether the value is in the collection. 
		/// True if the value is found; otherwise, false.</returns>
		public bool Contains(Node node)
		{
			return _list.Contains(node);
		}

		/// <summary>
		/// Copies the elements in the NodeCollection to an array of Node, 
		/// starting at the specified index in the array.
		/// </summary>
		/// <param name="nodeArray">An array of Node to receive copies of the elements in the collection.</param>
		/// <param name="index">The location in the array at which to start copying the contents of the collection.</param>
		public void CopyTo(Node[] nodeArray, int index)
		{
			((ICollection)this).CopyTo(nodeArray, index);
		}

		/// <summary>
		/// Gets an enumerator that can iterate through the elements of the collection.
		/// </summary>
		/// <returns>An enumerator that can iterate through the elements of the collection.</returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return new OboutTreeNodeCollectionEnumerator(this);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			// Only Node[] arrays are accepted; anything else throws ArgumentException before
			// copying.
			if (!(array is Node[]))
			{
				throw new ArgumentException("OboutTreeNodeCollection_InvalidArrayType", "array");
			}
			_list.CopyTo((Node[])array, index);
		}

		/// <summary>
		/// Returns the zero-based index of the specified value in the collection.
		/// </summary>
		/// <param name="value">The value to locate in the collection.</param>
		/// <returns>The zero-based index of the value within the collection if value is found; 
		/// otherwise, -1.</returns>
		public int IndexOf(Node value)
		{
			return _list.IndexOf(value);
		}

		void IStateManager.LoadViewState(object state)
		{
			// Slot 0 holds the log string. LogItemType values are Insert = 0, Remove = 1 and Clear
			// = 2, so "0:0,0:1,1:0" replays insert at 0, insert at 1, then remove at 0. Replaying
			// through AddAt, RemoveAt and Clear also re-logs each step, so the history carries on
			// into the next save.
			object[] objArray = (object[])state;
			if (objArray != null)
			{
				if (objArray[0] != null)
				{
					string[] strArrays = ((string)objArray[0]).Split(new char[] { ',' });
					foreach (string str in strArrays)
					{
						string[] typeAndIndex = str.Split(new char[] { ':' });
						LogItemType logItemType = (LogItemType)int.Parse(typeAndIndex[0], CultureInfo.InvariantCulture);
						int index = int.Parse(typeAndIndex[1], CultureInfo.InvariantCulture);
						switch (logItemType)
						{
							case LogItemType.Insert:
								{
									// Inserted nodes are blank. The tree's CreateNode is used when
									// this collection belongs to a tree, otherwise a plain Node,
									// and the per-node state loaded below fills them in.
									if (_owner == null || _owner.Owner == null)
									{
										AddAt(index, new Node());
										break;
									}
									else
									{
										AddAt(index, _owner.Owner.CreateNode());
										break;
									}
								}
							case LogItemType.Remove:
								{
									RemoveAt(index);
									break;
								}
							case LogItemType.Clear:
								{
									Clear();
									break;
								}
							default:
								{
									break;
								}
						}
					}
				}
				// Slot i + 1 is loaded into node i, matching by position after the replay, so the
				// node count must line up with the saved one.
				for (int i = 0; i < objArray.Length - 1; i++)
				{
					if (objArray[i + 1] != null && this[i] != null)
					{
						((IStateManager)this[i]).LoadViewState(objArray[i + 1]);
					}
				}
			}
		}

		object IStateManager.SaveViewState()
		{
			object state;
			// Slot 0 is reserved for the log string and slots 1 to Count hold each node's state in
			// order.
			object[] objArray = new object[this.Count + 1];
			bool flag = false;
			if (_log != null && _log.Count > 0)
			{
				StringBuilder logState = new StringBuilder();
				int num = 0;
				for (int i = 0; i < _log.Count; i++)
				{
					LogItem item = _log[i];
					// Only entries made while tracking, or marked tracked by SetDirty, are
					// written; untracked ones are skipped.
					if (item.Tracked)
					{
						logState.Append((int)item.Type);
						logState.Append(":");
						logState.Append(item.Index);
						if (i < _log.Count - 1)
						{
							logState.Append(",");
						}
						num++;
					}
				}
				if (num > 0)
				{
					objArray[0] = logState.ToString();
					flag = true;
				}
			}
			for (int j = 0; j < this.Count; j++)
			{
				objArray[j + 1] = ((IStateManager)this[j]).SaveViewState();
				if (objArray[j + 1] != null)
				{
					flag = true;
				}
			}
			// Null when neither the log nor any node has something to save, so an unchanged
			// collection adds nothing to the page state.
			if (!flag)
			{
				state = null;
			}
			else
			{
				state = objArray;
			}
			return state;
		}

		void IStateManager.TrackViewState()
		{
			// Also tracks every existing node, so changes to them from now on are saved.
			this._isTrackingViewState = true;
			for (int i = 0; i < this.Count; i++)
			{
				((IStateManager)this[i]).TrackViewState();
			}
		}

		/// <summary>
		/// Removes the first occurrence of a specific value from the collection.
		/// </summary>
		/// <param name="value">The value to remove from the collection.</param>
		public void Remove(Node value)
		{
			// A null argument throws; a node not in the list is ignored.
			if (value == null)
				throw new ArgumentNullException("value");
			int index = this._list.IndexOf(value);
			if (index != -1)
			{
				this.RemoveAt(index);
			}
		}

		/// <summary>
		/// Removes the collection item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		public void RemoveAt(int index)
		{
			Node current = _list[index];
			if (_updateParent)
			{
				// Walks up from the tree's selected node. If the removed node is that node or one
				// of its ancestors, the selection is cleared, since it would otherwise point
				// outside the tree.
				Tree tree = current.Owner;
				if (tree != null)
				{
					for (Node parent = tree.SelectedNode; parent != null; parent = parent.Parent)
					{
						if ((object)parent == (object)current)
						{
							tree.SetSelectedNode(null);
							break;
						}
					}
				}
				current.SetParent(null);
			}
			_list.RemoveAt(index);
			_version++;
			// Logged even when not tracking; such an entry is saved only if SetDirty later marks
			// it tracked.
			Log.Add(new LogItem(LogItemType.Remove, index, _isTrackingViewState));
		}

		#endregion

		internal void SetDirty()
		{
			// Marks the whole log tracked and every node dirty, so the next save writes the
			// complete change history and all node state, including everything done before
			// tracking started.
			foreach (LogItem item in Log)
			{
				item.Tracked = true;
			}
			for (int i = 0; i < Count; i++)
			{
				this[i].SetDirty();
			}
		}

		#region Support
		/// <summary>
		/// One recorded change: what happened, at which index, and whether it belongs in saved
		/// state.
		/// </summary>
		private class LogItem
		{
			int _index;
			bool _tracked;
			LogItemType _type;

			public LogItem(LogItemType type, int index, bool tracked)
			{
				_type = type;
				_index = index;
				_tracked = tracked;
			}

			public int Index
            {
                get { return _index; }
            }

			public bool Tracked
			{
				get { return _tracked; }
				set { _tracked = value; }
			}

			public LogItemType Type
            {
                get { return _type; }
            }
		}
		/// <summary>
		/// The saved log stores these as their numbers 0, 1 and 2, so their order fixes the meaning
		/// of saved state.
		/// </summary>
		private enum LogItemType
		{
			Insert,
			Remove,
			Clear
		}

		private class OboutTreeNodeCollectionEnumerator : IEnumerator
        {
            private Node currentElement;
            private int index;
            private NodeCollection list;
            /// <summary>
            /// Snapshot of the collection's version at creation; any later change makes MoveNext
            /// and Reset throw.
            /// </summary>
            private int version;

            internal OboutTreeNodeCollectionEnumerator(NodeCollection list)
            {
                this.list = list;
                this.index = -1;
                this.version = list._version;
            }
            #region IEnumerator Members


            public Node Current
            {
                get
                {
                    // Current throws before the first MoveNext and after MoveNext has returned
                    // false.
                    if (index == -1)
                    {
                        throw new InvalidOperationException("ListEnumCurrentOutOfRange");
                    }
                    if (index >= this.list.Count)
                    {
                        throw new InvalidOperationException("ListEnumCurrentOutOfRange");
                    }
                    return currentElement;
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                if (this.version != this.list._version)
                {
                    throw new InvalidOperationException("ListEnumVersionMismatch");
                }
                // Advances while items remain. At the end, index is parked at Count so Current
                // throws until Reset.
                if (this.index < (list.Count - 1))
                {
                    index++;
                    currentElement = list[index];
                    return true;
                }
                else
                {
                    index = this.list.Count;
                }
                return false;
            }

            public void Reset()
            {
                if (this.version != this.list._version)
                {
                    throw new InvalidOperationException("ListEnumVersionMismatch");
                }
                currentElement = null;
                index = -1;
            }


            #endregion
        }
		#endregion // Support
    }
}
