/*
 * A non-generic list of popups in which Add and Find treat two popups as the same when IsIdentical
 * holds and their Identity values are equal.
 */
using System;
using System.Collections;

namespace Obout.Ajax.UI.HTMLEditor
{
    /// <summary>
    /// Object wich is the popup holder collection
    /// </summary>
    public class PopupCollection : CollectionBase
    {
        /// <summary>
        /// Add a new popup object to the collection idf this one is not already on it.
        /// </summary>
        /// <param name="item">Popup object to add.</param>
        public int Add(Popups.Popup item)
        {
            // Duplicates are not stored: Add returns the index of the entry already present,
            // otherwise the index of the newly added one. Example: adding a popup identical to one
            // in a three-item list returns the existing index, and Count stays 3.
            for (int i = 0; i < this.Count; i++)
            {
                Popups.Popup popup = this[i];
                if (popup.IsIdentical(item) && popup.Identity == item.Identity)
                    return i;
            }
            return List.Add(item);
        }

        /// <summary>
        /// Remove item by index
        /// </summary>
        /// <param name="i">Index to remove</param>
        public void Remove(int i){ List.RemoveAt(i); }

        /// <summary>
        /// Gets item at particular position in the collection.
        /// </summary>
        public Popups.Popup this[int index] { get { return (Popups.Popup)List[index]; } }

		/// <summary>
		/// Gets the popup identical to the given one.
		/// </summary>
		public Popups.Popup Find(Popups.Popup item)
		{
			for (int i = 0; i < this.Count; i++)
			{
				Popups.Popup popup = this[i];
				if (popup.IsIdentical(item) && popup.Identity == item.Identity)
					return popup;
			}
			return null;
		}
	}
}
