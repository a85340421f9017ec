using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;


namespace DrameTec.EasyMenu_Pro
{
	/// <summary>
	/// Collection of MenuItem type objects.
	/// </summary>
	/// <remarks>
	/// This class overrides the CollectionBase class and is used to store MenuItem and MenuSeparator objects in the EasyMenu.Items collection.
	/// </remarks>
    [Serializable()]
    [ToolboxItem(false)]
    public class MenuItemBaseCollection : System.Collections.CollectionBase
    {
		CSSClassesCollection _classes;
		public MenuItemBaseCollection(CSSClassesCollection classes)
		{
			_classes = classes;
		}

		/// <summary>
		/// Gets or sets the ItemBase at the specified index
		/// </summary>
        public ItemBase this[int index]
        {
            get { return (ItemBase)List[index]; }
            set {List[index] = value;}
        }

		/// <summary>
		/// Determines whether a MenuItem object or a MenuSeparator is in the MenuItemsBaseCollection.
		/// </summary>
		public bool Contains(ItemBase menuComponent)
		{
			if (menuComponent is MenuItem)
				return InnerList.Contains((MenuItem)menuComponent);
			else if (menuComponent is MenuSeparator)
				return InnerList.Contains((MenuSeparator)menuComponent);
			else
				return false;
		}

		/// <summary>
		/// Adds a MenuItem or a MenuSeparator object to the end of the MenuItemsBaseCollection. 
		/// </summary>
        public int Add(ItemBase menuComponent)
        {
            if (!InnerList.Contains(menuComponent))
            {
                _classes.Add(new CSSClasses(menuComponent.GetType()));
                return InnerList.Add(menuComponent);
            }
            else //you can't add two items with the same ID
                return -1;
        }
		/// <summary>
		/// Adds an ItemBase to the MenuItemsBaseCollection at the specified position. 
		/// </summary>
        public int AddAt(ItemBase menuComponent, int index)
        {
            if (!InnerList.Contains(menuComponent))
            {
                _classes.Add(new CSSClasses(menuComponent.GetType()));

                ArrayList tempArrayList = (ArrayList)InnerList.Clone();
                InnerList.Clear();

                InnerList.AddRange(tempArrayList.GetRange(0, index));
                int retVal = InnerList.Add(menuComponent);
                InnerList.AddRange(tempArrayList.GetRange(index, tempArrayList.Count - index));

                return retVal;
            }
            else //you can't add two items with the same ID
                return -1;
        }


		/// <summary>
		/// Removes any MenuItem or MenuSeparator object stored in the MenuItemsBaseCollection by index.
		/// </summary>
        public void Remove(int index)
        {
            InnerList.RemoveAt(index);
            removeUnusedClasses();
        }
		/// <summary>
		/// Removes a MenuItem or a MenuSeparator from the MenuItemsBaseCollection.
		/// </summary>
        public void Remove(ItemBase menuComponent)
        {
            InnerList.Remove(menuComponent);
            removeUnusedClasses();
        }
		/// <summary>
		/// Removes the unused css classes.
		/// </summary>
        public void removeUnusedClasses()
        {
            int _classesCount = 0;

            while(_classesCount < _classes.Count)
            {
                bool ok = false;
                for (int i = 0; i < Count; i++)
                    if  (_classes[_classesCount].ObjectType == this[i].GetType().FullName)
                        ok = true;
                if (!ok)
                    _classes.RemoveAt(_classesCount);
                else
                   _classesCount ++;
            }
        }
        
		/// <summary>
		/// Find the first MenuItem or MenuSeparator of this type, in the MenuItemsBaseCollection.
		/// </summary>
        public int firstIndexOfType(string type)
        {
            for(int i=0; i<this.List.Count; i++)
                if (this.List[i].GetType().FullName == type)
                    return i;
            return -1;
        }

    }
}
