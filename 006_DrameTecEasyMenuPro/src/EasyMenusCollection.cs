using System;
using System.Collections;
using System.ComponentModel;


namespace DrameTec.EasyMenu_Pro
{
	/// <summary>
	/// Collection of EasyMenu objects.
	/// </summary>
	/// <remarks>
	/// This class overrides the CollectionBase class and is used to store EasyMenu objects in the MenuItems.Submenu collection.
	/// </remarks>
    [Serializable()]
    [ToolboxItem(false)]
    public class EasyMenusCollection : System.Collections.CollectionBase, System.Web.UI.INamingContainer
    {
        /// <summary>
		/// Gets or sets the EasyMenu at the specified index.
		/// </summary>
        public EasyMenu this[int index]
        {
            get { return (EasyMenu)List[index]; }
            set {List[index] = value;}
        }

		/// <summary>
		/// Adds an EasyMenu object to the end of the EasyMenusCollection. 
		/// </summary>
        public int Add(EasyMenu easyMenu)
        {
            return InnerList.Add(easyMenu);
        }
		/// <summary>
		/// Adds an EasyMenu to the EasyMenusCollection at the specified position. 
		/// </summary>
        public int AddAt(EasyMenu easyMenu, int index)
        {
            System.Collections.ArrayList tempArrayList = (ArrayList)InnerList.Clone();
            InnerList.Clear();

            InnerList.AddRange(tempArrayList.GetRange(0, index));
            int retVal = InnerList.Add(easyMenu);
            InnerList.AddRange(tempArrayList.GetRange(index, tempArrayList.Count - index));

            return retVal;
        }


		/// <summary>
		/// Removes any EasyMenu object stored in the EasyMenusCollection by index.
		/// </summary>
        public void Remove(int index)
        {
            InnerList.RemoveAt(index);
        }
		/// <summary>
		/// Removes an EasyMenu from the EasyMenusCollection.
		/// </summary>
		public void Remove(EasyMenu easyMenu)
        {
            InnerList.Remove(easyMenu);
        }

		/// <summary>
		/// Returns the index of the specified EasyMenu. If the EasyMenu is not in the collection, -1 is returned.
		/// </summary>
        public int getIndexOf(EasyMenu easyMenu)
        {
            for (int i = 0; i < Count; i++) 
                if (this[i] == easyMenu)
                    return i;

            return -1;
        }


    }
}
