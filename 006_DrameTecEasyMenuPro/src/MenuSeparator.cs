	using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml;


namespace DrameTec.EasyMenu_Pro
{
	/// <summary>
	/// Administrates the EasyMenu_Pro "line" objects.
	/// </summary>
	/// <remarks>
	/// This class overrides the ItemBase class and provides the properties and methods for each EasyMenu_Pro "line" component.
	/// </remarks>
	[Serializable()]
    [ToolboxItem(false)]
    public class MenuSeparator : ItemBase
	{
		#region public_properites

		/// <summary>
		/// Text or any client side code to display.
		/// </summary>
		[Description("Text or any client side code to display.")]
        [DefaultValue("<hr noshade size=1>")]
        [Bindable(true)]
        [NotifyParentProperty(true)]
        [Category("Behavior")]
		public override string InnerHtml
		{
			get
			{
				object obj = this.ViewState["InnerHTML"];
				return (obj == null) ? "&nbsp;" : (string) obj;
			}
		 
			set { this.ViewState["InnerHTML"] = value; }
		}
        
		/// <summary>
		/// Defines if the menu will hide upon clicking this item.
		/// </summary>
        [Description("If the menu should hide upon clicking this item or not.")]
        [DefaultValue(true)]
        [Bindable(true)]
        [Category("Behavior")]
		public override bool AutoHideMenu
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

		/// <summary>
		/// Get the addon attributes for the menu component.
		/// </summary>
        public override string AddonAttributes
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// Image to show near the MenuItem.
		/// </summary>
		[ Editor( "System.Web.UI.Design.UrlEditor,System.Design", typeof(System.Drawing.Design.UITypeEditor)) ]
        [Description("Image to show near the MenuItem.")]
        [DefaultValue("")]
        [Bindable(true)]
        [Category("Appearance")]
		public override string Icon
		{
			get 
			{
				if (AllowsIcon)
				{
					object obj = ViewState["Icon"];
					return (obj == null) ? "" : (string) obj ;
				}
				else
					return "";
			}
			set
			{
				ViewState["Icon"] = value;
			}
		}

		/// <summary>
		/// Defines if the menu component allow to show an icon.
		/// </summary>
        [Description("Image to show near the MenuItem.")]
        [DefaultValue(false)]
        [Bindable(true)]
        [Category("Appearance")]
        public override bool AllowsIcon
		{
			get 
			{
				object obj = ViewState["AllowsIcon"];
				return ((obj == null)) ? false : (bool) obj ;
			}
			set
			{
				ViewState["AllowsIcon"] = value;
			}
		}

		#endregion
		
		#region static_constants

		/// <summary>
		/// Static value that identifies the menu component.
		/// </summary>
		public new static string Component
		{
			get {return "easyMenuSeparator";}
		}
    
		/// <summary>
		/// Static value that identifies the menu component spanner.
		/// </summary>
		public new static string ComponentContentCell
		{
			get {return "easyMenuSeparatorContentCell";}
		}

		/// <summary>
		/// Static value that identifies the menu component spanner when the cursor is over the component.
		/// </summary>
        public new static string ComponentContentCellOver
		{
			get {return "easyMenuSeparatorContentCellOver";}
		}

		/// <summary>
		/// Static value that identifies the menu component left rounded corner spanner.
		/// </summary>
		public new static string ComponentLeftRoundCornerCell
		{
			get {return "easyMenuSeparatorLeftRoundCornerCell";}
		}

		/// <summary>
		/// Static value that identifies the menu component left rounded corner spanner when the cursor is over the component.
		/// </summary>
		public new static string ComponentLeftRoundCornerCellOver
		{
			get {return "easyMenuSeparatorLeftRoundCornerCellOver";}
		}

		/// <summary>
		/// Static value that identifies the menu component right rounded corner spanner.
		/// </summary>
		public new static string ComponentRightRoundCornerCell
		{
			get {return "easyMenuSeparatorRightRoundCornerCell";}
		}

		/// <summary>
		/// Static value that identifies the menu component right rounded corner spanner when the cursor is over the component.
		/// </summary>
        public new static string ComponentRightRoundCornerCellOver
		{
			get {return "easyMenuSeparatorRightRoundCornerCellOver";}
		}

		/// <summary>
		/// Static value that identifies the menu component icon spanner.
		/// </summary>
		public new static string ComponentIconCell
		{
			get {return "easyMenuSeparatorIconCell";}
		}

		/// <summary>
		/// Static value that identifies the menu component icon spanner when the cursor is over the component.
		/// </summary>
		public new static string ComponentIconCellOver
		{
			get {return "easyMenuSeparatorIconCellOver";}
		}

		/// <summary>
		/// Static value that identifies the menu component submenu image spanner.
		/// </summary>
		public new static string ComponentSubMenuCell
		{
			get {return "easyMenuSeparatorSubMenuCell";}
		}

		/// <summary>
		/// Static value that identifies the menu component submenu image spanner when the cursor is over the component.
		/// </summary>
		public new static string ComponentSubMenuCellOver
		{
			get {return "easyMenuSeparatorSubMenuCellOver";}
		}

		/// <summary>
		/// Static value that identifies the css class when the cursor is over the component.
		/// </summary>
		public new static string ComponentOver
		{
			get {return "easyMenuSeparatorOver";}
		}

		#endregion
		
		#region public_constructors

		/// <summary>
		/// Represents a new instance of the MenuSeparator class.
		/// </summary>
		public MenuSeparator()
		{
			ViewState["InnerHTML"] = "<hr noshade size=1>";
		}

		/// <summary>
		/// Represents a new instance of the MenuSeparator class.
		/// </summary>
		/// <param name="id">Represents the ID of this instance.</param>
		public MenuSeparator(string id) :this()
		{
			this.ID = id;
		}


		/// <summary>
		/// Represents a new instance of the MenuSeparator class.
		/// </summary>
		/// <param name="id">Represents the ID of this instance.</param>
		/// <param name="InnerHtml">Represents the html shown by this instance.</param>
		public MenuSeparator(string id, string InnerHtml) :this(id)
		{
			if (InnerHtml != String.Empty)
				ViewState["InnerHTML"] = InnerHtml;
			else
				ViewState["InnerHTML"] = "<hr noshade size=1>";
		}


		#endregion
		
		#region public_methods
		
		public override void Serialize(ref XmlElement parentNode)
		{
			parentNode.SetAttribute("ID", ID);
			parentNode.SetAttribute("InnerHtml", InnerHtml);

			parentNode.SetAttribute("AllowsIcon", AllowsIcon.ToString());
		}

		public override void Deserialize(XmlElement parentNode)
		{
			this.ID = parentNode.GetAttribute("ID");
			this.InnerHtml = parentNode.GetAttribute("InnerHtml");
			this.AllowsIcon = Boolean.Parse(parentNode.GetAttribute("AllowsIcon"));
		}

		#endregion

	}
}
