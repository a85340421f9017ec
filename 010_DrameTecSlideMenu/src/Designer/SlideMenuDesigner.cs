using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Text;

namespace DrameTec.SlideMenu.Designer
{
    /// <summary>
	/// Design-time renderer for the SlideMenu control.
	/// </summary>
	public sealed class SlideMenuDesigner : System.Web.UI.Design.ControlDesigner
    {
        #region Design Time Look Methods

        /// <summary>
        /// Gets the design-time HTML.
        /// </summary>
        /// <returns></returns>
        public override string GetDesignTimeHtml()
		{
			try
			{
				SlideMenu item = (SlideMenu)this.Component;

				string txt;
				// handle 0 items scenario
				if(item.MenuItems.Count <= 0)
				{
					return GetEmptyDesignTimeHtml();
				}

				System.Text.StringBuilder sb = new StringBuilder();

				// loop through items and add as stings
				for(int i = 0; i < item.MenuItems.Count; i ++)
				{
					txt = item.MenuItems[i].InnerHtml == string.Empty ? (item.MenuItems[i]._itemType == SlideMenuItemType.Parent ? "Parent" : "Child") : item.MenuItems[i].InnerHtml;
					if(item.MenuItems[i]._itemType == SlideMenuItemType.Parent)
					{
						sb.Append("<div style=\"border-left:1px solid #A7A6AA;\"><div style=\"font:11px Tahoma; background-color:#EBE9ED; padding:3px; border-right:1px solid #A7A6AA; border-bottom:1px solid #A7A6AA; border-top:1px solid white; border-left:1px solid white;\">" + txt + "</div></div>");
					}
					else
					{
						sb.Append("<div style=\"font:11px Tahoma; background-color:white; padding:5px; border-left:1px solid #A7A6AA; border-right:1px solid #A7A6AA; border-bottom:1px solid #A7A6AA;\">" + txt + "</div>");
					}
				}
				return sb.ToString();
			}
			catch (Exception ex)
			{
				// exception occured
				return GetErrorDesignTimeHtml(ex);
			}
				
		}

		/// <summary>
		/// Gets the error design-time HTML.
		/// </summary>
		/// <returns></returns>
		protected override string GetErrorDesignTimeHtml(System.Exception e)
		{
			return CreatePlaceHolderDesignTimeHtml(e.Message);
		}

		/// <summary>
		/// Gets the empty design-time HTML.
		/// </summary>
		/// <returns></returns>
		protected override string GetEmptyDesignTimeHtml()
		{
			return CreatePlaceHolderDesignTimeHtml("Use <b>MenuItems</b> property to create menu.");
		}



		#endregion
	}
}
