/*
 * Backs a file-browsing gallery popup that accepts any file extension and, by default, shows the
 * single "Files" gallery rooted at the documents gallery folder. The gallery settings live in the
 * array fields below. The base class reads and writes them through the abstract array properties
 * and shows them as semicolon-joined strings. Preview, size and info requests are all routed by
 * file extension to the first matching entry in the Previews collection. When no entry matches,
 * each request falls back to an empty result.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups {
	using System;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using System.IO;
	using System.Collections.ObjectModel;

	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.FileBrowser", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	[ParseChildren(true), ToolboxItem(false)]
	public class FileBrowser : GalleryManager {
		private UploadButton _UploadButton;		
		private Collection<Preview> _Previews;

		/// <summary>
		/// Created on first access and then reused, so the tooltip lookup runs only once per
		/// control instance; the button is paired with an UploadFilePopup.
		/// </summary>
		protected override UploadButton UploadButton {
			get {
				if (_UploadButton == null) {
					_UploadButton = new UploadButton(this, new UploadFilePopup());
					_UploadButton.ToolTip = GetField("UploadButton", "Tooltip", "Upload a file");
				}
				return _UploadButton;
			}
		}
		protected override string DefaultTitle {
			get {
				return "Browse Files";
			}
		}

		private string[] _AvailableExtensions = new string[]{"*"};
		/// <summary>
		/// These string overrides only add designer default values; the base getter joins the array
		/// with ';' and the setter splits it. The defaults match the field initializers, so "*"
		/// round-trips to {"*"}.
		/// </summary>
		[DefaultValue("*")]
		public override string AvailableExtensions {
			get {
				return base.AvailableExtensions;
			}
			set {
				base.AvailableExtensions = value;
			}
		}
		protected override string[] AvailableExtensionsArray {
			get {
				return _AvailableExtensions;
			}
			set {
				_AvailableExtensions = value;
			}
		}

		private string[] _ManagedFolders = new string[]{"~/App_Obout/HTMLEditor/DocumentsGallery/users_documents"};
		[DefaultValue("~/App_Obout/HTMLEditor/DocumentsGallery/users_documents")]
		public override string ManagedFolders {
			get {
				return base.ManagedFolders;
			}
			set {
				base.ManagedFolders = value;
			}
		}
		protected override string[] ManagedFoldersArray {
			get {
				return _ManagedFolders;
			}
			set {
				_ManagedFolders = value;
			}
		}

		private string[] _GalleryFolders = new string[]{"~/App_Obout/HTMLEditor/DocumentsGallery"};
		[DefaultValue("~/App_Obout/HTMLEditor/DocumentsGallery")]
		public override string GalleryFolders {
			get {
				return base.GalleryFolders;
			}
			set {
				base.GalleryFolders = value;
			}
		}
		protected override string[] GalleryFoldersArray {
			get {
				return _GalleryFolders;
			}
			set {
				_GalleryFolders = value;
			}
		}

		private string[] _GalleryNames = new string[] { "Files" };
		[DefaultValue("Files")]
		public override string GalleryNames {
			get {
				return base.GalleryNames;
			}
			set {
				base.GalleryNames = value;
			}
		}
		protected override string[] GalleryNamesArray {
			get {
				return _GalleryNames;
			}
			set {
				_GalleryNames = value;
			}
		}

		#region Previewers
		[Description("Collection of Preview instances.")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(PreviewsCollectionTypeConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true), Bindable(true)]
		public Collection<Preview> Previews {
			get {
				if (_Previews == null) {
					_Previews = new Collection<Preview>();
				}
				return _Previews;
			}
		}
		/// <summary>
		/// Scans Previews in collection order and each entry's ';'-separated Extensions in order,
		/// returning the first non-null Type that matches; the first match wins over later ones. A
		/// leading dot is stripped from both sides, but only the preview side is lowercased here,
		/// so callers must pass a lowercased extension. Example: ".JPG" lowercased by the caller to
		/// ".jpg" becomes "jpg", and the list "png;.JPG" matches on its second item.
		/// </summary>
		private IPreview findPreviewer(string fileExt) {
			IPreview previewer = null;

			if(fileExt.Length > 0 && fileExt.StartsWith(".")) {
				fileExt = fileExt.Substring(1);
			}

			for (int i = 0; i < Previews.Count; i++) {
				Preview p = Previews[i];
				string strPreviewExts = p.Extensions;
				foreach(string strPreviewExt in strPreviewExts.Split(';')) {
					string strPreviewExt2 = strPreviewExt;
					if(strPreviewExt2.Length > 0 && strPreviewExt2.StartsWith(".")) {
						strPreviewExt2 = strPreviewExt2.Substring(1);
					}

					// "*" matches any extension, including files without one. A match whose Type
					// is null does not stop the search, so a later extension or entry can still
					// supply a previewer.
					if(strPreviewExt2 == "*" || strPreviewExt2.ToLower() == fileExt) {
						if (p.Type != null) {
							previewer = p.Type;
							break;
						}
					}
				}

				if (previewer != null) {
					break;
				}
			}
			return previewer;
		}
		#endregion

		/// <summary>
		/// Only "%20" is decoded back to a space before the extension is taken; other escapes stay
		/// as they are. When no previewer matches, an empty div is returned, so the caller always
		/// receives a control.
		/// </summary>
		public override Control OnFlyPreview(Page page, string parameter) {
			string fileUrl = parameter.Replace("%20", " ");

			string fileExt = Path.GetExtension(fileUrl).ToLower();
			IPreview prw = findPreviewer(fileExt);

			if(prw == null) {
				HtmlGenericControl div = new HtmlGenericControl("div");
				return div;
			}
			return prw.OnFlyPreview(page, fileUrl);
		}
		/// <summary>
		/// With no previewer, the out values are set to empty strings and false is returned, which
		/// DirectoryDive turns into empty height and width attributes.
		/// </summary>
		public override bool GetWidthHeight(string path, string url, out string width, out string height) {
			string fileExt = Path.GetExtension(path).ToLower();

			IPreview prw = findPreviewer(fileExt);
			if(prw == null) {
				width = "";
				height = "";
				return false;
			}
			return prw.GetWidthHeight(path, url, out width, out height);
		}
		public override bool GetInfo(string path, string url, out string info) {
			string fileExt = Path.GetExtension(path).ToLower();

			IPreview prw = findPreviewer(fileExt);
			if(prw == null) {
				info = "";
				return false;
			}
			return prw.GetInfo(path, url, out info);
		}
    }
}
