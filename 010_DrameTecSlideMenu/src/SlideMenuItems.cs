/*
 * Stores the menu's parents and children as an ordered list, with a hashtable from ID to item
 * built on first need. String lookup, Remove and InsertItemAt build or refresh the index from the
 * list before using it. Add and _Add keep the index current only once it exists. Count,
 * enumeration and CopyTo read the list directly, so list order is the order in which items are
 * rendered.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Windows.Forms.Design;
using System.Data.Design;

namespace DrameTec.SlideMenu
{
    [TypeConverter(typeof(ArrayConverter))]
    public partial class SlideMenuItems : ICollection
    {
        #region SlideMenuItems Properties

        private ArrayList _items = new ArrayList();

        /// <summary>
        /// Stays null until the first string lookup, Remove or InsertItemAt. Items with a null or
        /// empty ID are never indexed.
        /// </summary>
        private IDictionary _itemsIndex;

        /// <summary>
        /// Gets the SlideMenuItem element at given position.
        /// </summary>
        public SlideMenuItem this[int idx]
        {
            get { return (SlideMenuItem)_items[idx]; }
        }

        /// <summary>
        /// Gets the SlideMenuItem element with given ID.
        /// </summary>
        public SlideMenuItem this[string id]
        {
            get
            {
                // Double-checked lock: the index is built at most once here. A missing ID returns
                // null, because a Hashtable returns null for an unknown key.
                if (_itemsIndex == null)
                {
                    lock (this)
                    {
                        if (_itemsIndex == null)
                        {
                            _itemsIndex = new Hashtable();
                            _IndexItems();
                        }
                    }
                }
                return (SlideMenuItem)_itemsIndex[id];
            }
        }
        #endregion

        #region SlideMenuItems Methods

        #region Count

        /// <summary>
        /// Gets the count of SlideMenuItem elements.
        /// </summary>
        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        #endregion

        #region GetIndex

        /// <summary>
        /// Gets the index of given SlideMenuItem element.
        /// </summary>
        public int GetIndex(SlideMenuItem smi)
        {
            return _items.IndexOf(smi);
        }

        #endregion

        #region _IndexItems

        /// <summary>
        /// Overwrites entries and never removes any. If two items share the ID "a", the one later
        /// in the list is the one indexed.
        /// </summary>
        private void _IndexItems()
        {
            if (_itemsIndex == null)
                _itemsIndex = new Hashtable();

            foreach (SlideMenuItem smi in _items)
            {
                if (smi.ID != null && smi.ID != String.Empty)
                {
                    _itemsIndex[smi.ID] = smi;
                }
            }
        }

        #endregion

        #region Remove

        /// <summary>
        /// Removes the item
        /// </summary>
        public bool Remove(SlideMenuItem smi)
        {
            _IndexItems();
            // Matching is by ID, not by reference. An item with an empty ID is never in the index,
            // so Remove returns false for it.
            if (smi.ID != null && _itemsIndex.Contains(smi.ID))
            {
                // Removes the object stored under that ID, which may be a different instance that
                // carries the same ID.
                _items.Remove(_itemsIndex[smi.ID]);
                _itemsIndex.Remove(smi.ID);
                return true;
            }
            return false;
        }

        #endregion

        #region ICollection

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return _items.SyncRoot; }
        }

        #endregion

        #region CopyTo

        /// <summary>
        /// Copies the SlideMenuItems to an array.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            _items.CopyTo(array, index);
        }

        #endregion

        #region GetEnumerator

        /// <summary>
        /// Gets an IEnumerator that can iterate through the SlideMenuItems.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

        #endregion

        #region Add

        /// <summary>
        /// Adds SlideMenuItem to collection.
        /// </summary>
        /// <returns>
        /// The index of new SlideMenuItems object.
        /// </returns>
        public int Add(SlideMenuItem smi)
        {
            // Adding an instance that is already present returns its existing index and adds no
            // duplicate. Two distinct items with equal IDs are both added.
            if (!_items.Contains(smi))
                return _Add(smi);
            else
                return _items.IndexOf(smi);
        }

        #endregion

        #region _Add

        private int _Add(SlideMenuItem smi)
        {
            // When the index is still null, there is nothing to update here; the item is picked up
            // when the index is first built.
            if (smi.ID != null && smi.ID != String.Empty && _itemsIndex != null)
                _itemsIndex[smi.ID] = smi;

            return _items.Add(smi);
        }

        #endregion

        #region Clear

        /// <summary>
        /// Clears the collection
        /// </summary>
        public void Clear()
        {
            _items.Clear();
            if (_itemsIndex != null)
                _itemsIndex.Clear();
        }

        #endregion

        #region SetIndex

        /// <summary>
        /// Sets the index of specified SlideMenuItem.
        /// </summary>
        public void SetIndex(SlideMenuItem smi, int newIndex)
        {
            // The bound is checked against the count before removal. With [A,B,C], SetIndex(A,2)
            // removes A to give [B,C], then inserts at 2 to give [B,C,A].
            if (_items != null && _items.Contains(smi) == true && newIndex <= (_items.Count - 1))
            {
                _items.Remove(smi);
                _items.Insert(newIndex, smi);
            }
        }

        #endregion

        #region InsertItemAt

        /// <summary>
        /// Inserts a new item after an item with a specified ID
        /// </summary>
        public void InsertItemAt(string atId, SlideMenuItem sni)
        {
            // Appends through _Add, which skips the duplicate-reference check that Add makes.
            if (atId == null || atId == String.Empty)
            {
                _Add(sni);
                return;
            }
                     
            _IndexItems();
            // If atId is not in the index, nothing is inserted and no error is raised.
            if (_itemsIndex.Contains(atId) == true)
            {
                int idx = _items.IndexOf(_itemsIndex[atId]);

                // Places the new item directly after the anchor. With [P1,C1], InsertItemAt("P1",
                // X) gives [P1,X,C1].
                _items.Insert(idx + 1, sni);
                if (sni.ID != null && sni.ID != String.Empty)
                    _itemsIndex[sni.ID] = sni;
            }
        }

        #endregion

    }
}
