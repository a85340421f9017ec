/*
 * Removes items by position and finds items by ID; Remove also drops the ID from _itemsIndex when
 * that index exists, while GetItemById scans _items linearly and returns null on no match.
 */
using System;
using System.Collections;
using System.Resources;
using System.Timers;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;


namespace DrameTec.SlideMenu
{
	/// <summary>
	/// Ordered collection of slide menu items.
	/// </summary>
	public partial class SlideMenuItems
	{
		public void Remove(int i)
		{
			// Fetched before RemoveAt so its ID is still known afterwards.
			SlideMenuItem item = this[i];
			_items.RemoveAt(i);
			if(_itemsIndex != null && item.ID != null)
			{
				_itemsIndex.Remove(item.ID);
			}
		}

		public SlideMenuItem GetItemById(string itemId)
		{
			foreach(SlideMenuItem item in _items)
			{
				if(item.ID == itemId)
				{
					return item;
				}
			}

			return null;
		}
	}
}
