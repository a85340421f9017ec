using System.ComponentModel;
using System.Web.UI;
using System;
using System.Xml;


namespace DrameTec.EasyMenu_Pro
{
	/// <summary>
	/// Administrates the MenuItem or the MenuSeparator objects.
	/// </summary>
	/// <remarks>
	/// This class overrides the Control class and provides the base methods and properties for the menus objects.
	/// </remarks>
    [Serializable()]
    [ToolboxItem(false)]
    public abstract class ItemBase : System.Web.UI.Control, System.Web.UI.INamingContainer
	{
		#region public_properites

		/// <summary>
		/// Get the addon attributes for the menu component.
		/// </summary>
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
		public abstract string AddonAttributes
		{
			get;
		}

		/// <summary>
		/// Defines if the menu component allow to show an icon.
		/// </summary>
		public abstract bool AllowsIcon
		{
			get;
			set;
		}

		/// <summary>
		/// Defines if the menu component will hide its parent after this component is clicked.
		/// </summary>
        public abstract bool AutoHideMenu
        {
            get;
            set;
        }

		/// <summary>
		/// Image to show near the MenuComponent.
		/// </summary>
        [Description("Image to show near the MenuComponent.")]
		[ Editor( "System.Web.UI.Design.UrlEditor,System.Design", typeof(System.Drawing.Design.UITypeEditor)) ]
        [DefaultValue("")]
        [Bindable(true)]
        [Category("Appearance")]
        public abstract string Icon
        {
            get;
            set;
        }

		/// <summary>
		/// Text or any client side code to display.
		/// </summary>
        [Description("Text or any client side code to display.")]
        [DefaultValue("")]
        [Bindable(true)]
        [NotifyParentProperty(true)]
        [Category("Behavior")]
        public abstract string InnerHtml
        {
            get;
            set;
        }

		#endregion

		#region public_methods

		public abstract void Serialize(ref XmlElement parentNode);
		public abstract void Deserialize(XmlElement parentNode);

		#endregion

		#region static_constants

		/// <summary>
		/// Static value that identifies the menu component.
		/// </summary>
		public static string Component
		{
			get {return "easyMenuItem";}
		}

		/// <summary>
		/// Static value that identifies the menu component spanner.
		/// </summary>
		public static string ComponentContentCell
		{
			get {return "easyMenuItemContentCell";}
		}

		/// <summary>
		/// Static value that identifies the menu component spanner when the cursor is over the component.
		/// </summary>
		public static string ComponentContentCellOver
		{
			get {return "easyMenuItemContentCellOver";}
		}

		/// <summary>
		/// Static value that identifies the menu component left rounded corner spanner.
		/// </summary>
		public static string ComponentLeftRoundCornerCell
		{
			get {return "easyMenuItemLeftRoundCornerCell";}
		}

		/// <summary>
		/// Static value that identifies the menu component left rounded corner spanner when the cursor is over the component.
		/// </summary>
		public static string ComponentLeftRoundCornerCellOver
		{
			get {return "easyMenuItemLeftRoundCornerCellOver";}
		}

		/// <summary>
		/// Static value that identifies the menu component right rounded corner spanner.
		/// </summary>
		public static string ComponentRightRoundCornerCell
		{
			get {return "easyMenuItemRightRoundCornerCell";}
		}

		/// <summary>
		/// Static value that identifies the menu component right rounded corner spanner when the cursor is over the component.
		/// </summary>
		public static string ComponentRightRoundCornerCellOver
		{
			get {return "easyMenuItemRightRoundCornerCellOver";}
		}

		/// <summary>
		/// Static value that identifies the menu component icon spanner.
		/// </summary>
		public static string ComponentIconCell
		{
			get {return "easyMenuItemIconCell";}
		}

		/// <summary>
		/// Static value that identifies the menu component icon spanner when the cursor is over the component.
		/// </summary>
		public static string ComponentIconCellOver
		{
			get {return "easyMenuItemIconCellOver";}
		}

		/// <summary>
		/// Static value that identifies the menu component submenu image spanner.
		/// </summary>
		public static string ComponentSubMenuCell
		{
			get {return "easyMenuItemSubMenuCell";}
		}

		/// <summary>
		/// Static value that identifies the menu component submenu image spanner when the cursor is over the component.
		/// </summary>
		public static string ComponentSubMenuCellOver
		{
			get {return "easyMenuItemSubMenuCellOver";}
		}

		/// <summary>
		/// Static value that identifies the css class when the cursor is over the component.
		/// </summary>
		public static string ComponentOver
		{
			get {return "easyMenuItemOver";}
		}

		#endregion

		protected override void Render(HtmlTextWriter writer)
		{
			if (InnerHtml != String.Empty)
				writer.Write(InnerHtml);
			else	
				base.Render (writer);
		}

		public override bool Equals(object obj)
		{
			return this.ID == ((ItemBase)obj).ID;
		}
	}
}
