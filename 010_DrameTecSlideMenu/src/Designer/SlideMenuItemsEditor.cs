/*
 * Collection editor for the menu items that lets the designer add either Parent or Child entries.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.WebControls;
using System.Web.UI.Design;

namespace DrameTec.SlideMenu.Designer
{
	public class SlideMenuItemsEditor : System.ComponentModel.Design.CollectionEditor
	{
		public SlideMenuItemsEditor(System.Type type) : base(type)
		{
		}
		
		protected override System.Type[] CreateNewItemTypes()
		{
			// The array replaces the editor's default single item type; Parent is listed first,
			// then Child.
			Type[] types = new Type[2];
			types[0] = typeof(DrameTec.SlideMenu.Parent);
			types[1] = typeof(DrameTec.SlideMenu.Child);
			return types;
		}
	}
}
