/*
 * Context-menu item for flash video objects. It uses the same tag, attribute and value lists as
 * the plain flash item and opens a FlashVideoProperties popup. Besides the popup data, it adds
 * three fixed player settings to the client descriptor: the player url, the name of the url
 * parameter and extra query parameters.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Represents a Flash Video object
	/// </summary>
	[ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.EditFlashVideoItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	[ParseChildren(false)]
	public class EditFlashVideoItem : DesignModePopupItem, IFlashVideoSupport {
		/// <summary>
		///Url of Flash Video Player
		/// </summary>
		[Category("Appearance"), Description("Url of Flash Video Player")]
		[DefaultValue("")]
		public virtual string FlvPlayerUrl {
			// Has no setter. The app-relative path is run through LocalResolveUrl on every read,
			// so the result follows the application's root.
			get {
				return LocalResolveUrl("~/App_Obout/HTMLEditor/Scripts/flvplayer.swf");
			}
		}


		/// <summary>
		///Name of Flv Url parameter used in the Flash Video Player
		/// </summary>
		[Category("Appearance"), Description("Name of Flv Url parameter used in the Flash Video Player")]
		[DefaultValue("")]
		public virtual string FlvUrlParameter {
			// Fixed and read-only.
			get {
				return "sidurl";
			}
		}

		/// <summary>
		/// Additional parameters for the Flash Video Player
		/// </summary>
		[Category("Appearance"), Description("Additional parameters for the Flash Video Player")]
		[DefaultValue("")]
		public virtual string FlvAdditionalParameters {
			// Begins with '&' and holds two name=value pairs, both set to 0, so it reads as the
			// continuation of a query string rather than a whole one.
			get {
				return "&sidplay=0&sidrepeat=0";
			}
		}
		
		public sealed override string ElementTagName {
			get {
				return "object,embed";
			}
		}
		
		public sealed override string ElementAttributeName {
			get {
				return "classid,type";
			}
		}
		
		public sealed override string ElementAttributeValue {
			get {
				return "clsid:D27CDB6E-AE6D-11cf-96B8-444553540000,application/x-shockwave-flash";
			}
		}
		
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.Edit_FlashVideo.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new FlashVideoProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// The three player settings are added before the base call, so they precede the popup
		/// properties that DesignModePopupItem adds.
		/// </summary>
		protected override void DescribeComponent(ScriptComponentDescriptor descriptor) {
			descriptor.AddProperty("flvPlayerUrl", FlvPlayerUrl);
			descriptor.AddProperty("flvUrlParameter", FlvUrlParameter);
			descriptor.AddProperty("flvAdditionalParameters", FlvAdditionalParameters);
			base.DescribeComponent(descriptor);
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Edit flash video";
			}
		}
	}
}
