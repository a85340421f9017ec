/*
 * Serves a server-side file gallery popup with three jobs. It builds an XML tree of the gallery
 * folders for the client browser, saves files posted from the upload form, and runs delete and
 * add-folder commands sent in the query string. Derived classes own the four string-array
 * settings: extensions, managed folders, gallery folders and gallery names. This class exposes
 * them as ';'-joined strings and sends them to the client script. A folder and its subfolders get
 * a url attribute, and so become editable, only when the folder matches a managed folder. Uploads
 * and commands are checked against the managed folders before any file is written or removed.
 * Toolbar buttons are added to the layout in OkCancelFillContent and registered under the same
 * names in DescribeComponent.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups {
	using System;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using System.Xml;
	using System.IO;
	using System.Web;
	
	[ParseChildren(true)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.GalleryManager", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	[ToolboxItem(false)]
	public abstract class GalleryManager : BrowserWithPreview, IFormAction {
		#region Properties
		/// <summary>
		/// When true, the client is told to insert relative URLs; the value is passed to the script
		/// as relativeUrl.
		/// </summary>
		private bool _RelativeUrl = true;
		[DefaultValue(true), ExtenderControlProperty(), Description("What URL insert: relative/absolute"), Category("Behavior"), ClientPropertyName("relativeUrl")]
		public virtual bool RelativeUrl {
			get {
				return _RelativeUrl;
			}
			set {
				_RelativeUrl = value;
			}
		}
		[ClientPropertyName("invalidFileExtensionMessage"), ExtenderControlProperty(), Category("Appearance")]
		public virtual string InvalidFileExtensionMessage {
			get {
				return GetFromResource("Message.InvalidFileExtension", "Incorrect file extension");
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeInvalidFileExtensionMessage() {
			return IsRenderingScript;
		}
		[Category("Appearance"), ClientPropertyName("duplicateFileMessage"), ExtenderControlProperty()]
		public virtual string DuplicateFileMessage {
			get {
				return GetFromResource("Message.DuplicateFile", "File/Folder with this name exists already!");
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeDuplicateFileMessage() {
			return IsRenderingScript;
		}
		[ExtenderControlProperty(), ClientPropertyName("invalidFileNameMessage"), Category("Appearance")]
		public virtual string InvalidFileNameMessage {
			get {
				return GetFromResource("Message.InvalidFileName", "Invalid file/folder name!");
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeInvalidFileNameMessage() {
			return IsRenderingScript;
		}

		/// <summary>
		/// A file named like "a.pdf.description" holds the title of "a.pdf" on its first line.
		/// These sidecar files are never listed or accepted as uploads, and they are deleted
		/// together with their file. An empty value turns the sidecar feature off.
		/// </summary>
		private string _DescriptionExtension = "description";
		[Description("Extension of files with description"), Category("Behavior"), DefaultValue("description")]
		public virtual string DescriptionExtension {
			get {
				return _DescriptionExtension;
			}
			set {
				_DescriptionExtension = value;
			}
		}

		private bool _ShowPreviewPanel = true;
		[DefaultValue(true), Description("Whether to show the preview panel in the popup"), Category("Appearance")]
		public virtual bool ShowPreviewPanel {
			get {
				return _ShowPreviewPanel;
			}
			set {
				_ShowPreviewPanel = value;
			}
		}


		private DeleteButton _DeleteButton;
		private bool _HideDeleteButton = false;
		[Description("Whether to hide the 'Delete' button"), DefaultValue(false), Category("Appearance")]
		public virtual bool HideDeleteButton {
			get {
				return _HideDeleteButton;
			}
			set {
				_HideDeleteButton = value;
			}
		}
		
		private RefreshButton _RefreshButton;

		private AddFolderButton _AddFolderButton;
		private bool _HideAddFolderButton = false;
		[DefaultValue(false), Category("Appearance"), Description("Whether to hide the 'Add folder' button")]
		public virtual bool HideAddFolderButton {
			get {
				return _HideAddFolderButton;
			}
			set {
				_HideAddFolderButton = value;
			}
		}

		private bool _HideRefreshButton = false;
		[DefaultValue(false), Category("Appearance"), Description("Whether to hide the 'Refresh' button")]
		public virtual bool HideRefreshButton {
			get {
				return _HideRefreshButton;
			}
			set {
				_HideRefreshButton = value;
			}
		}

		private bool _HideUploadButton = false;
		[Description("Whether to hide the 'Upload' button"), DefaultValue(false), Category("Appearance")]
		public virtual bool HideUploadButton {
			get {
				return _HideUploadButton;
			}
			set {
				_HideUploadButton = value;
			}
		}
		protected abstract UploadButton UploadButton { get; }
		
		/// <summary>
		/// Returns null when the preview panel is hidden. OkCancelFillContent relies on that null
		/// to switch to the single-column layout.
		/// </summary>
		protected override HtmlGenericControl IframePreview {
			get {
				if(!ShowPreviewPanel) {
					return null;
				}
				return base.IframePreview;
			}
		}
		/// <summary>
		/// Without the preview panel, the list iframe is given a fixed 422px width so it fills the
		/// popup alone.
		/// </summary>
		protected override HtmlGenericControl Iframe {
			get {
				HtmlGenericControl iframeObj = base.Iframe;
				if(!ShowPreviewPanel) {
					iframeObj.Style[HtmlTextWriterStyle.Width] = "422px";
				}
				
				return iframeObj;
			}
		}
		protected virtual DeleteButton DeleteButton {
			get {
				if (_DeleteButton == null) {
					_DeleteButton = new DeleteButton(this);
					_DeleteButton.ToolTip = GetField("DeleteButton", "Tooltip", "Remove selected item");
				}
				return _DeleteButton;
			}
		}
		protected virtual RefreshButton RefreshButton {
			get {
				if (_RefreshButton == null) {
					_RefreshButton = new RefreshButton();
					_RefreshButton.ToolTip = GetField("RefreshButton", "Tooltip", "Refresh");
				}
				return _RefreshButton;
			}
		}
		protected virtual AddFolderButton AddFolderButton {
			get {
				if (_AddFolderButton == null) {
					_AddFolderButton = new AddFolderButton(this);
					_AddFolderButton.ToolTip = GetField("AddFolderButton", "Tooltip", "Add new folder");
				}
				return _AddFolderButton;
			}
		}

		/// <summary>
		/// Builds one XML document with a &lt;section&gt; for each gallery folder that exists on
		/// disk. Empty entries and missing folders are skipped without an error. A trailing "/" is
		/// added so child URLs can be formed by plain concatenation. If GalleryNames is shorter
		/// than GalleryFolders, the missing names fall back to a numbered name. Example: folders
		/// "a;b" with names "X" give "X" and "Gallery Folder #2". The result is always a
		/// one-element reader array.
		/// </summary>
		protected override XmlTextReader[] XmlTextReaderObject {
			get {
				int length = GalleryFoldersArray.Length;
				string xmlData = "<root>\n";

				for(int i = 0; i < length; i++) {
					string strUrl = LocalResolveUrl(GalleryFoldersArray[i]);
					if(strUrl.Length > 0) {
						string lastChar = strUrl.Substring(strUrl.Length - 1, 1);
						if(lastChar != "\\" && lastChar != "/") {
							strUrl += "/";
						}
						string strPath = HttpContext.Current.Server.MapPath(strUrl);
						if(Directory.Exists(strPath)) {
							string name = "Gallery Folder #" + (i + 1).ToString();
							if(GalleryNamesArray.Length > i) {
								name = GalleryNamesArray[i];
							}
							xmlData += DirectoryDive(strPath, strUrl, name, false, true);
						}
					}
				}

				xmlData += "</root>";
				XmlTextReader[] xmlReaderArray = new XmlTextReader[1];
				xmlReaderArray[0] = new XmlTextReader(new StringReader(xmlData));
				return xmlReaderArray;
			}
		}

		/// <summary>
		/// The four string properties below split on ';' without trimming, so "a; b" keeps the
		/// leading space in " b". Empty items are kept, and the code that reads them skips them.
		/// </summary>
		[Description("Available folders for managing (separated with ';')"), Category("Behavior")]
		public virtual string ManagedFolders {
			get {
				return string.Join(";", ManagedFoldersArray);
			}
			set {
				ManagedFoldersArray = value.Split(new[]{';'});
			}
		}
		protected abstract string[] AvailableExtensionsArray { get; set; }
		[Category("Behavior"), Description("Available extensions of Image files (separated with ';')")]
		public virtual string AvailableExtensions {
			get {
				return string.Join(";", AvailableExtensionsArray);
			}
			set {
				AvailableExtensionsArray = value.Split(new[]{';'});
			}
		}
		protected abstract string[] ManagedFoldersArray { get; set; }
		[Category("Appearance"), Description("Folders used for Galleries (separated with ';')")]
		public virtual string GalleryFolders {
			get {
				return string.Join(";", GalleryFoldersArray);
			}
			set {
				GalleryFoldersArray = value.Split(new[]{';'});
			}
		}
		protected abstract string[] GalleryFoldersArray { get; set; }
		[Description("Names used for Image Galleris (separated with ';')"), Category("Appearance")]
		public virtual string GalleryNames {
			get {
				return string.Join(";", GalleryNamesArray);
			}
			set {
				GalleryNamesArray = value.Split(new[]{';'});
			}
		}
		protected abstract string[] GalleryNamesArray { get; set; }
		#endregion

		public static string GetHttpRoot(Page page) {
			bool isHttps = (page.Request.ServerVariables ["HTTPS"] == "on");
			string protocolSuffix = page.Request.ServerVariables["SERVER_PROTOCOL"].Split('/')[0].ToLower();
			string protocol = protocolSuffix + (isHttps ? "s" : "");
			string port = ":" + page.Request.ServerVariables["SERVER_PORT"];
			if(port == ":80" || port == ":443") {
				port = "";
			}

			return protocol + "://" + page.Request.ServerVariables["SERVER_NAME"] + port;
		}
		/// <summary>
		/// Same computation as the Page overload, taken directly from a request.
		/// </summary>
		public static string GetHttpRoot(HttpRequest request) {
			bool isHttps = (request.ServerVariables ["HTTPS"] == "on");
			string protocolSuffix = request.ServerVariables["SERVER_PROTOCOL"].Split('/')[0].ToLower();
			string protocol = protocolSuffix + (isHttps ? "s" : "");
			string port = ":" + request.ServerVariables["SERVER_PORT"];
			if(port == ":80" || port == ":443") {
				port = "";
			}

			return protocol + "://" + request.ServerVariables["SERVER_NAME"] + port;
		}
		
		protected GalleryManager() { }
		/// <summary>
		/// The folder URL is joined directly to the name, so it must end with a separator. The
		/// folder is checked against ManagedFoldersArray before anything is written. An existing
		/// file with the same name is replaced. When a title is given, it is written to the sidecar
		/// description file, which also replaces any older one. The bare file name is returned, not
		/// a URL.
		/// </summary>
		protected internal virtual string SaveUploadedFile(string folder, string name, string title, Stream stream) {
			if(!IsInManagedFolder(folder, ManagedFoldersArray)) {
				throw new UnauthorizedAccessException(InvalidFileNameMessage);
			}
			string relativeFilePath = folder + name;
			string filePath = HttpContext.Current.Server.MapPath(relativeFilePath);
			if(File.Exists(filePath)) {
				File.Delete(filePath);
			}
			// The whole stream is buffered in memory and read from its start, whatever position
			// the caller left it at.
			byte[] file = new byte[stream.Length];

			stream.Seek(0, SeekOrigin.Begin);
			stream.Read(file, 0, (int)stream.Length);
			using (BinaryWriter bw = new BinaryWriter(File.Open(filePath, FileMode.Create))) {
				bw.Write(file);
			}


			if(!string.IsNullOrEmpty(title) && DescriptionExtension.Length > 0) {
				relativeFilePath += "." + DescriptionExtension;
				filePath = HttpContext.Current.Server.MapPath(relativeFilePath);

				if(File.Exists(filePath)) {
					File.Delete(filePath);
				}

				StreamWriter fout = new StreamWriter(filePath);
				fout.Write(title);
				fout.Close();
			}
			return name;
		}		
		/// <summary>
		/// Default body returned for "url" requests in GetResult; derived classes override it to
		/// supply real content.
		/// </summary>
		protected virtual string GetContent(string url) {
			string result = "";
			result = "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title></title><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head>";
			result += "<body>'GetContent' is not overriden</body></html>";
			return result;
		}
		/// <summary>
		/// Handles the upload form post. Only the first posted file is read, and an empty file
		/// leaves the message empty. The extension test matches the one DirectoryDive uses, so only
		/// files that the listing would show can be uploaded. Example: with AvailableExtensions
		/// "pdf;DOC", "Report.Doc" gives ".doc", which equals "." + "doc".
		/// </summary>
		public string GetResult(Page page) {
			string url = page.Request.QueryString["url"];
			// A "url" query value turns the request into a content fetch, and no upload is
			// processed.
			if(!string.IsNullOrEmpty(url)) {
				return GetContent(url);
			}


			string folder = page.Request["folder"];
			string title = page.Request["description"];


			string result = "";
			string message = "";
			string fileUrl = "";

			try {
				if (page.Request.Files.Count > 0) {
					HttpPostedFile file = page.Request.Files[0];
					
					if(file.ContentLength > 0) {
						string filename = Path.GetFileName(file.FileName);
						string fileExt = Path.GetExtension(file.FileName).ToLower();

						bool found = false;
						if(DescriptionExtension.Length == 0 || fileExt != "." + DescriptionExtension) {
							for(int i = 0; i < AvailableExtensionsArray.Length; i++) {
								if(AvailableExtensionsArray[i] == "*" || fileExt == "." + AvailableExtensionsArray[i].ToLower()) {
									found = true;
									break;
								}
							}
						}

						if(found) {
							fileUrl = (SaveUploadedFile(folder, filename, title, file.InputStream)).Replace("\"", "\\\"");
							message = string.Format(GetField("FileUploaded", "'{0}' uploaded successfully"), filename);
						} else {
							message = InvalidFileExtensionMessage;
						}
					}
				}
			} catch (Exception exception) {
				message = exception.Message;
			}
			// The message is escaped for a double-quoted JavaScript string. The backslash is
			// replaced first, so later escapes are not doubled.
			message = message.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\"", "\\\"");

			result = "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title></title><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head>";
			// Shows the message in an alert and calls the parent page's __stopIt__ with the saved
			// file name. The name is empty when nothing was saved, and its quotes were escaped
			// when it was set.
			result += "<script>setTimeout(function(){alert(\"" + message + "\");},0);parent.__stopIt__(\"" + fileUrl + "\")</script>";
			result += "<body></body></html>";
			return result;
		}

		/// <summary>
		/// Escapes the five XML-special characters for use in attribute values. '&amp;' must be
		/// replaced first, or the entities added later would be escaped again.
		/// </summary>
		private static string getCorrectXmlString(string source) {
			return source.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
		}

		/// <summary>
		/// By default no file info is offered, so each item gets an empty info attribute unless a
		/// derived class overrides this.
		/// </summary>
		public override bool GetInfo(string path, string url, out string info) {
			info = "";
			return false;
		}
		/// <summary>
		/// Produces the XML &lt;section&gt; for one folder and, by recursion, all of its
		/// subfolders. The managed flag is passed down, so everything below a managed folder is
		/// manageable too. Only top-level calls, where managed is false, compare the folder with
		/// the list. The comparison lowercases both sides and adds a trailing "/" to the managed
		/// folder so that it matches folderUrl.
		/// </summary>
		protected virtual string DirectoryDive(string folderPath, string folderUrl, string folderName, bool managed, bool expanded) {
			bool enabledToManage = managed;

			if(!enabledToManage) {
				for(int mgf = 0; mgf < ManagedFoldersArray.Length; mgf++) {
					string mgFolder = ManagedFoldersArray[mgf];
					if(mgFolder.Length > 0) {//if not empty
						mgFolder = LocalResolveUrl(mgFolder).ToLower();
						string lastChar = mgFolder.Substring(mgFolder.Length - 1, 1);

						if(lastChar != "\\" && lastChar != "/") {
							mgFolder += "/";
						}

						if(mgFolder == folderUrl.ToLower()) {
							enabledToManage = true;
							break;
						}
					}
				}
			}

			string xmlData = "<section text=\"" + getCorrectXmlString(folderName) + "\" expanded=\"" + expanded.ToString().ToLower() + "\"";
			if(enabledToManage) {
				xmlData += " url=\"" + getCorrectXmlString(folderUrl) + "\"";
			}
			xmlData += " >\n";

			string itemsXml = "";

			// Files and directories come back mixed in one array, in whatever order the file
			// system gives, and are told apart by their attributes.
			string[] files = Directory.GetFileSystemEntries(folderPath);

			foreach(string file in files) {
				FileAttributes attrs = File.GetAttributes(file);
				string name = Path.GetFileName(file);
				if((attrs & FileAttributes.Directory) == FileAttributes.Directory) {
					// Subfolders are added collapsed; the physical path takes "\\" and the URL
					// takes "/" so that each stays a valid prefix.
					itemsXml += DirectoryDive(folderPath + name + "\\", folderUrl + name + "/", name, enabledToManage, false);
				} else {
					//check file to be supported
					string fileExt = Path.GetExtension(file).ToLower();

					bool found = false;
					if(DescriptionExtension.Length == 0 || fileExt != "." + DescriptionExtension) {
						for(int i = 0; i < AvailableExtensionsArray.Length; i++) {
							if(AvailableExtensionsArray[i] == "*" || fileExt == "." + AvailableExtensionsArray[i].ToLower()) {
								found = true;
								break;
							}
						}
					}

					if(found) {
						string width = "";
						string height = "";
						string fInfo = "";
						string title = "";

						// Only the first line of the sidecar file is used as the item title; an
						// empty sidecar gives an empty title.
						if(DescriptionExtension.Length > 0 && File.Exists(file + "." + DescriptionExtension)) {
							StreamReader sr = new StreamReader(file + "." + DescriptionExtension);
							title = sr.ReadLine() ?? "";
							sr.Close();
						}

						itemsXml += "<item isfile=\"" + getCorrectXmlString("true") + "\" text=\"" + getCorrectXmlString(name) + "\" title=\"" + getCorrectXmlString(title) + "\" url=\"" + getCorrectXmlString(folderUrl + name) + "\"";
						if(GetWidthHeight(file, folderUrl + name, out width, out height)) {
							itemsXml += " height=\"" + height + "\" width=\"" + width + "\"";
						}  else {
							itemsXml += " height=\"\" width=\"\"";
						}
						if(GetInfo(file, folderUrl + name, out fInfo)) {
							itemsXml += " info=\"" + getCorrectXmlString(fInfo) + "\"";
						} else {
							itemsXml += " info=\"\"";
						}
						itemsXml += " />\n";
					}
				}
			}
			// A folder with no listed files or subfolders still gets one blank item, so the
			// section is never empty.
			if(itemsXml.Length == 0) {
				itemsXml += "<item text=\"\" title=\"\" height=\"\" width=\"\" url=\"\" />\n";
			}

			xmlData += itemsXml;
			xmlData += "</section>\n";

			return xmlData;
		}

		/// <summary>
		/// Directories are deleted recursively with all their contents. For a single file, its
		/// description sidecar is removed as well when one exists.
		/// </summary>
		protected virtual void ExecDeleteCommand(string url, string name) {
			string filePath = HttpContext.Current.Server.MapPath(url);
			FileAttributes attrs = File.GetAttributes(filePath);
			if((attrs & FileAttributes.Directory) == FileAttributes.Directory) {
				Directory.Delete(filePath, true);
			} else {
				File.Delete(filePath);

				if(DescriptionExtension.Length > 0) {
					url = url + "." + DescriptionExtension; 
					filePath = HttpContext.Current.Server.MapPath(url);
					if(File.Exists(filePath)) {
						File.Delete(filePath);
					}            
				} 
			}
		}
		/// <summary>
		/// Directory.CreateDirectory also creates any missing parent folders and does not fail if
		/// the folder already exists.
		/// </summary>
		protected virtual void ExecAddFolderCommand(string url, string name) {
			string folderPath = HttpContext.Current.Server.MapPath(url);
			Directory.CreateDirectory(folderPath);
		}

		/// <summary>
		/// Both paths are made absolute and end in exactly one separator before the prefix test.
		/// Without that, root "C:\site\docs\" would also accept "C:\site\docs2\". The test ignores
		/// case, and empty entries in the list are skipped.
		/// </summary>
		private bool IsInManagedFolder(string url, string[] managedFolders) {
			string path = Path.GetFullPath(HttpContext.Current.Server.MapPath(url)).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
			foreach(string mgFolder in managedFolders) {
				if(string.IsNullOrEmpty(mgFolder)) {
					continue;
				}
				string root = Path.GetFullPath(HttpContext.Current.Server.MapPath(LocalResolveUrl(mgFolder))).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
				if(path.StartsWith(root, StringComparison.OrdinalIgnoreCase)) {
					return true;
				}
			}
			return false;
		}


		public override Control OnFly(Page page) {
			string cmd = page.Request.QueryString["cmd"];
			string url = page.Request.QueryString["url"];
			string vrt = page.Request.QueryString["vpth"];
			string message = "";

			// The server-configured list is kept before the query string can replace
			// ManagedFolders below, so delete and add-folder are authorized only against it.
			string[] serverManagedFolders = ManagedFoldersArray;
			string ManagedFolders2 = page.Request.QueryString["mgf"];
			string GalleryFolders2 = page.Request.QueryString["ggf"];
			string GalleryNames2 = page.Request.QueryString["gns"];
			if(!string.IsNullOrEmpty(ManagedFolders2)) {
				ManagedFolders = ManagedFolders2;
			}
			if(!string.IsNullOrEmpty(GalleryFolders2)) {
				GalleryFolders = GalleryFolders2;
			}
			if(!string.IsNullOrEmpty(GalleryNames2)) {
				GalleryNames = GalleryNames2;
			}

			if(!string.IsNullOrEmpty(cmd) && !string.IsNullOrEmpty(url)) {

				// The item name is the last path segment, with any trailing slash removed first.
				// Example: "~/docs/sub/" gives "sub".
				string name = url;
				string lastChar = name.Substring(name.Length - 1, 1);
				if(lastChar == "\\" || lastChar == "/") {
					name = name.Substring(0, name.Length - 1);
				}
				name = Path.GetFileName(name);

				string name2 = name;
				// When "vpth" is given, its last segment replaces the name shown in the delete
				// message; the actual delete still uses "url".
				if(!string.IsNullOrEmpty(vrt)) {
					name2 = vrt;
					lastChar = name2.Substring(name2.Length - 1, 1);
					if(lastChar == "\\" || lastChar == "/") {
						name2 = name2.Substring(0, name2.Length - 1);
					}
					name2 = Path.GetFileName(name2);
				}

				try {
					// Only these two commands change the disk, so only they are checked. Any other
					// cmd value does nothing and leaves the message empty.
					if((cmd == "del" || cmd == "addfolder") && !IsInManagedFolder(url, serverManagedFolders)) {
						throw new UnauthorizedAccessException(InvalidFileNameMessage);
					}
					switch(cmd) {
						case "del":
							ExecDeleteCommand(url, name);
							message = string.Format(GetField("FileDeleted", "'{0}' deleted successfully"), name2);
							break;
						case "addfolder":
							ExecAddFolderCommand(url, name);
							message = string.Format(GetField("FolderCreated", "Folder '{0}' created successfully"), name);
							break;
					}
				} catch (Exception e) {
					message += GetField("ServerErrorOnCmd", "Server error on the following command execution");
					message += ":\n";
					message += "cmd: " + cmd + "\n";
					message += "url: " + url + "\n";
					message += "name: " + name + "\n";
					message += "Exception: " + e.Message;
				}
			}


			Control result = base.OnFly(page);
			if (message.Length > 0) {
				message = message.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("<", "\\u003c");
				string res = "<script type=\"text/javascript\">setTimeout(function(){alert(\"" + message + "\");},0);</script>";
				result.Controls.Add(new LiteralControl(res));
			}
			return result;
		}

		
		/// <summary>
		/// Runs after the base layout exists. The borders move from the iframes to their table
		/// cells, and a toolbar row is inserted above them.
		/// </summary>
		protected override void OkCancelFillContent() {
			base.OkCancelFillContent();
			
			if(IframePreview != null) {
				this.IframePreview.Style[HtmlTextWriterStyle.BorderColor] = "";
				this.IframePreview.Style[HtmlTextWriterStyle.BorderStyle] = "none";
				this.IframePreview.Style[HtmlTextWriterStyle.BorderWidth] = "0px";

                TableCell cell = this.IframePreview.Parent as TableCell;

                cell.Style[HtmlTextWriterStyle.BorderColor] = "Gray";
                cell.Style[HtmlTextWriterStyle.BorderStyle] = "solid";
                cell.Style[HtmlTextWriterStyle.BorderWidth] = "1px";
                cell.Style[HtmlTextWriterStyle.BackgroundColor] = "White";
			}

			if(this.Iframe != null) {
				this.Iframe.Style[HtmlTextWriterStyle.BorderColor] = "";
				this.Iframe.Style[HtmlTextWriterStyle.BorderStyle] = "none";
				this.Iframe.Style[HtmlTextWriterStyle.BorderWidth] = "0px";

				// With no preview panel, the iframe is wrapped in a new one-cell table. That way,
				// the Parent.Parent.Parent chain below (cell, row, table) resolves to a Table in
				// both layouts.
				if(IframePreview == null) {
					Content.Remove(this.Iframe);

					Table table1 = new Table();
					table1.Attributes.Add("cellspacing", "2");
					table1.Attributes.Add("cellpadding", "0");
					Content.Add(table1);

					TableRow tableRow1 = new TableRow();
					table1.Rows.Add(tableRow1);

					TableCell tableCell1 = new TableCell();
					tableCell1.Style[HtmlTextWriterStyle.Padding] = "0px";
					tableCell1.Style[HtmlTextWriterStyle.Margin] = "0px";
					tableCell1.Style[HtmlTextWriterStyle.BorderWidth] = "0px";
					tableRow1.Cells.Add(tableCell1);

					tableCell1.Controls.Add(this.Iframe);
				}

				TableCell cell = this.Iframe.Parent as TableCell;

				cell.Style[HtmlTextWriterStyle.BorderColor] = "Gray";
				cell.Style[HtmlTextWriterStyle.BorderStyle] = "solid";
				cell.Style[HtmlTextWriterStyle.BorderWidth] = "1px";
				cell.Style[HtmlTextWriterStyle.BackgroundColor] = "White";

				Table table = this.Iframe.Parent.Parent.Parent as Table;

				TableRow row = new TableRow();
				// The toolbar row goes in at index 0 so it sits above the iframes, and it spans
				// both columns when the preview column is present.
				table.Rows.AddAt(0, row);

				TableCell columnsCell = new TableCell();
				columnsCell.Style[HtmlTextWriterStyle.BorderColor] = "Gray";
				columnsCell.Style[HtmlTextWriterStyle.BorderStyle] = "solid";
				columnsCell.Style[HtmlTextWriterStyle.BorderWidth] = "1px";
				columnsCell.Style[HtmlTextWriterStyle.Padding] = "2px";
				columnsCell.Style[HtmlTextWriterStyle.BackgroundColor] = "White";
				if(IframePreview != null) {
					columnsCell.ColumnSpan = 2;
				}
				row.Cells.Add(columnsCell);

				if (this.RefreshButton != null && HideRefreshButton == false) {
					// These Name values must match the keys registered in DescribeComponent for
					// the client script to find each button; a hidden button is neither added nor
					// registered.
					this.RefreshButton.Name = "refresh";
					this.RefreshButton.Style[HtmlTextWriterStyle.MarginRight] = "2px";
					columnsCell.Controls.Add(this.RefreshButton);
				}
				if(this.AddFolderButton != null && HideAddFolderButton == false) {
					this.AddFolderButton.Name = "addfolder";
					this.AddFolderButton.Style[HtmlTextWriterStyle.MarginRight] = "2px";
					columnsCell.Controls.Add(this.AddFolderButton);
				}
				if(this.DeleteButton != null && HideDeleteButton == false) {
					this.DeleteButton.Name = "delete";
					this.DeleteButton.Style[HtmlTextWriterStyle.MarginRight] = "2px";
					columnsCell.Controls.Add(this.DeleteButton);
				}
				if(this.UploadButton != null && HideUploadButton == false) {
					this.UploadButton.Name = "upload";
					this.UploadButton.Style[HtmlTextWriterStyle.MarginRight] = "2px";
					columnsCell.Controls.Add(this.UploadButton);
				}
			}
		}
		
		protected override void DescribeComponent(ScriptComponentDescriptor descriptor) {
			if (this.RefreshButton != null && HideRefreshButton == false) {
				RegisteredHandlers.Add(new RegisteredField("refresh", this.RefreshButton));
			}
			if (this.AddFolderButton != null && HideAddFolderButton == false) {
				RegisteredHandlers.Add(new RegisteredField("addfolder", this.AddFolderButton));
			}
			if (this.DeleteButton != null && HideDeleteButton == false) {
				RegisteredHandlers.Add(new RegisteredField("delete", this.DeleteButton));
			}
			if (this.UploadButton != null && HideUploadButton == false) {
				RegisteredHandlers.Add(new RegisteredField("upload", this.UploadButton));
			}
			

			// The file system's invalid file-name characters are sent to the client script as one
			// concatenated string.
			char[] charArray = Path.GetInvalidFileNameChars();
			string invalidFileNameChars = "";
			for(int i = 0; i < charArray.Length; i++) {
				invalidFileNameChars += charArray[i].ToString();
			}
			descriptor.AddProperty("invalidFileNameChars", invalidFileNameChars);

			descriptor.AddProperty("availableExtensions", AvailableExtensions);
			
			// The client receives the absolute server root along with the current ';'-joined
			// folder and name settings, which include any query-string overrides made in OnFly.
			descriptor.AddProperty("httpRoot", GetHttpRoot(this.Page));
			descriptor.AddProperty("managedFolders", ManagedFolders);
			descriptor.AddProperty("galleryFolders", GalleryFolders);
			descriptor.AddProperty("galleryNames", GalleryNames);
			
			base.DescribeComponent(descriptor);
		}
	}
}
