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
	public class SlideMenuItems : System.Collections.CollectionBase
	{
		public void Add(SlideMenuItem i)
		{
			this.List.Add(i);
		}

		public void Remove(int i)
		{
			this.List.RemoveAt(i);
		}

		public SlideMenuItem this[int index]
		{
			get
			{
				return ((SlideMenuItem)this.List[index]);
			}
		}

        
		public SlideMenuItem GetItemById(string itemId)
		{
			foreach(SlideMenuItem item in this.List)
			{
				if(item.ID == itemId)
				{
					return item;
				}
			}

			return null;
		}


		public void InsertItemAt(string itemId, SlideMenuItem item)
		{
			// index
			int idx = 0;

			// find item by id
			SlideMenuItem smitem = GetItemById(itemId);

			// throw expcetion if item not found
			if(smitem == null)
			{
				throw new Exception("Slide menu item with id \"" + itemId + "\" not found.");
			}

			// if you are trying to add a child after a parent,
			// then insert it after the parent's existing children
			// (this way you can't add a child between two child items)

			if(item is Child && smitem is Parent)
			{
				// get parent item position
				idx = this.List.IndexOf(smitem) + 1;
				
				// find first element after the parent which is not child
				while(idx < this.List.Count && this.List[idx] is Child)
				{
					idx ++;
				}
				this.List.Insert(idx, item);
			}
			else
			{
				this.List.Insert(this.List.IndexOf(smitem) + 1, item);
			}
		}

	}
}
