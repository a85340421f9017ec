/*
 * Builds an upload dialog for the HTML editor in two parts: the popup itself, whose content is a
 * table of inputs plus, by default, an iframe that hosts an embedded FileUpload control, and the
 * page loaded inside that iframe, which the OnFly overloads produce. OkCancelFillContent creates
 * the hidden folder and filesarray inputs and the hidden answer iframe, and DescribeComponent
 * registers whichever of them exist as client fields, skipping any not yet created. On the server,
 * OnFly with a GalleryManager hooks FileUploadOnLoad, which saves the posted files through that
 * manager and replies with a script that calls back into the parent window.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using obout = Obout.Ajax.UI.FileUpload;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ParseChildren(true)]
	[ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.UploadFilePopup", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	public class UploadFilePopup : ContentOnFly
	{
		/// <summary>
		/// Client handler name for the duplicate event, kept in ViewState; an unset value reads as
		/// an empty string.
		/// </summary>
		[NotifyParentProperty(true)]
		[ExtenderControlEvent]
		[ClientPropertyName("duplicate")]
		[Description("Client-side function called on 'duplicate' event fire")]
		[Category("Behavior")]
		[DefaultValue("")]
		public virtual string OnClientDuplicate
		{
			get
			{
				return (string)(this.ViewState["OnClientDuplicate"] ?? String.Empty);
			}
			set
			{
				this.ViewState["OnClientDuplicate"] = value;
			}
		}

		/// <summary>
		/// When false, the Description getter returns null, so no description row is built and no
		/// description field is registered.
		/// </summary>
		[DefaultValue(true)]
		[Description("Indicates whether to render 'Description' field in the popup")]
		public bool ShowDescriptionField
		{
			get { return _ShowDescriptionField; }
			set { _ShowDescriptionField = value; }
		}

		#region OVERRIDES
		
		/// <summary>
		/// The table is created with the instance, so this id is available before the content is
		/// filled.
		/// </summary>
		protected override string InsideFormId
		{
			get
			{
				return _Table.ClientID;
			}
		}
		/// <summary>
		/// Sealed at false, so no subclass of these upload popups can report itself as attached to
		/// a button.
		/// </summary>
		protected sealed override bool AttachedToButton
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Fallback title; each upload subclass overrides it with its own text.
		/// </summary>
		protected override string DefaultTitle
		{
			get
			{
				return "Upload a file";
			}
		}

		#endregion
	
		
		#region CONTROLS

		#region UploadFile
		HtmlGenericControl _Location;
		/// <summary>
		/// Created once on first access whether or not the embedded uploader is used, so
		/// DescribeComponent can register it even when it was never placed in the table.
		/// </summary>
		protected virtual HtmlGenericControl Location
		{
			get
			{
				if (_Location == null)
				{
					_Location = new HtmlGenericControl("input");

					_Location.Style["width"] = "200px";
					_Location.Style["height"] = "20px";

					// Cancels every key press, so the path can only be chosen through the
					// browser's file dialog, not typed.
					_Location.Attributes.Add("onkeydown", "return false;");

					_Location.Attributes.Add("type", "file");
					_Location.Attributes.Add("name", "location");
					_Location.Attributes.Add("value", "");
				}
				return _Location;
			}
		}
		#endregion
		#region Description
		HtmlGenericControl _Description;
		/// <summary>
		/// Returns null while ShowDescriptionField is false and nothing was created yet; once
		/// created, the cached input is returned even if the flag is later turned off.
		/// </summary>
		protected virtual HtmlGenericControl Description
		{
			get
			{
				if (_Description == null && ShowDescriptionField)
				{
					_Description = new HtmlGenericControl("input");

					_Description.Style["width"] = "200px";
					_Description.Style["height"] = "15px";

					_Description.Attributes.Add("type", "text");
					_Description.Attributes.Add("name", "description");
					_Description.Attributes.Add("value", "");
				}
				return _Description;
			}
		}
		#endregion

		#region UploadErrorMessage
		[Category("Appearance")]
		[ExtenderControlProperty]
		[ClientPropertyName("uploadErrorMessage")]
		public virtual string UploadErrorMessage
		{
			get
			{
				// Looked up from resources under "Message.UploadError", falling back to "upload
				// error" when no entry is found.
				return GetFromResource("Message.UploadError", "upload error");
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeUploadErrorMessage()
		{
			return IsRenderingScript;
		}
		#endregion

		#region FileUploader
		[DefaultValue(true)]
		[Description("Whether to use obout FileUpload")]
		public virtual bool UseOboutFileUpload
		{
			// Chooses between the iframe-hosted FileUpload and a plain file input in the table;
			// OnLoad also uses it to decide whether the uploader's stylesheet is registered.
			get { return _UseOboutFileUpload; }
			set { _UseOboutFileUpload = value; }
		}

		HtmlGenericControl _Iframe;
		/// <summary>
		/// Reading the width goes through the FileUpload getter, so it creates the uploader if
		/// needed; the frame is 6 pixels wider than it, e.g. an uploader width of 300 gives
		/// "306px", with a fixed 56px height and no border, padding or margin.
		/// </summary>
		protected override HtmlGenericControl Iframe
		{
			get
			{
				if (_Iframe == null)
				{
					_Iframe = new HtmlGenericControl("iframe");

					_Iframe.Style[HtmlTextWriterStyle.Width] = (int.Parse(this.FileUpload.Width.Value.ToString()) + 6).ToString() + "px";
					_Iframe.Style[HtmlTextWriterStyle.Height] = "56px";
					_Iframe.Style[HtmlTextWriterStyle.BorderWidth] = "0px";
					_Iframe.Style[HtmlTextWriterStyle.Padding] = "0px";
					_Iframe.Style[HtmlTextWriterStyle.Margin] = "0px";
					_Iframe.Style[HtmlTextWriterStyle.BackgroundColor] = "transparent";
					_Iframe.Attributes.Add("frameborder", "0");
				}
				return _Iframe;
			}
		}

		obout.FileUpload _fileUpload;
		/// <summary>
		/// Created once with ID "fileuploader", the id the pageLoad script in OnFly(Page) finds
		/// with $find; left-to-right direction is forced so it lays out the same on right-to-left
		/// pages.
		/// </summary>
		[Bindable(true)]
		[PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		[Description("Inner obout FileUpload control")]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public virtual obout.FileUpload FileUpload
		{
			get
			{
				if (_fileUpload == null)
				{
					_fileUpload = new obout.FileUpload();

					_fileUpload.ID = "fileuploader";
					_fileUpload.Style["direction"] = "ltr";
				}
				return _fileUpload;
			}
		}
		#endregion
		#endregion

		#region Methods

		#region ANONYMOUS

		/// <summary>
		/// Builds the content of the page shown inside the iframe: the popup stylesheet, a style
		/// block that hides the body's scrollbars, a pageLoad script, forwarding functions for
		/// client handlers, the FileUpload and a hidden LinkButton.
		/// </summary>
		public override Control OnFly(Page page)
		{
			Control res = new Control();

			// Add a cssClass
			string cssClass = page.ClientScript.GetWebResourceUrl(typeof(Popup), "Obout.Ajax.UI.HTMLEditor.Popups.Popup.css");

			HtmlLink css1 = new HtmlLink();
			css1.Href = cssClass;
			css1.Attributes.Add("type", "text/css");
			css1.Attributes.Add("rel", "stylesheet");
			res.Controls.Add(css1);

			LiteralControl style = new LiteralControl("<style type='text/css'> body {overflow: hidden;} .obout_ajax__fileupload input.textbox { min-height: 21px !important; }</style>");
			res.Controls.Add(style);


			// and scripts
			LiteralControl script;
			// On client load, tells the parent window the controls are loaded and forwards the
			// uploader's picked, cleared, expanded, collapsed and updated events to same-named
			// functions in the parent.
			script = new LiteralControl("<script>" +
					"function pageLoad(){" +
					"parent.controlsLoaded(window);" +
					"var oboutFileUploader = $find(\"fileuploader\"); " +
					"oboutFileUploader.add_filesPicked(Function.createDelegate(this, function (sender, args) { parent.filesPicked(sender, args); }));" +
					"oboutFileUploader.add_filesCleared(Function.createDelegate(this, function (sender, args) { parent.filesCleared(sender, args); }));" +
					"oboutFileUploader.add_filesListExpanded(Function.createDelegate(this, function (sender, args) { parent.filesListExpanded(sender, args); }));" +
					"oboutFileUploader.add_filesListCollapsed(Function.createDelegate(this, function (sender, args) { parent.filesListCollapsed(sender, args); }));" +
					"oboutFileUploader.add_filesListUpdated(Function.createDelegate(this, function (sender, args) { parent.filesListUpdated(sender, args); }));" +
					"}" +
					"</script>");
			res.Controls.Add(script);

			// For each handler name set on the uploader, defines a function with that name inside
			// the iframe that, if a function of the same name exists two windows up, calls it with
			// parent.parent as this; e.g. "onPicked" yields onPicked(sender, args) calling
			// parent.parent.onPicked. Empty names add nothing.
			if (this.FileUpload.OnClientFilesPicked.Length > 0)
			{
				script = new LiteralControl("<script>function " + this.FileUpload.OnClientFilesPicked + "(sender, args) {" +
					"if(typeof parent.parent." + this.FileUpload.OnClientFilesPicked + " != 'undefined'){" +
					"(function(){return parent.parent." + this.FileUpload.OnClientFilesPicked + ".apply(parent.parent, arguments);})(sender, args)}}</script>");
				res.Controls.Add(script);
			}

			if (this.FileUpload.OnClientBeforeUpload.Length > 0)
			{
				script = new LiteralControl("<script>function " + this.FileUpload.OnClientBeforeUpload + "(sender, args) {" +
					"if(typeof parent.parent." + this.FileUpload.OnClientBeforeUpload + " != 'undefined'){" +
					"(function(){return parent.parent." + this.FileUpload.OnClientBeforeUpload + ".apply(parent.parent, arguments);})(sender, args)}}</script>");
				res.Controls.Add(script);
			}

			if (this.FileUpload.OnClientAfterServerResponse.Length > 0)
			{
				script = new LiteralControl("<script>function " + this.FileUpload.OnClientAfterServerResponse + "(sender, args) {" +
					"if(typeof parent.parent." + this.FileUpload.OnClientAfterServerResponse + " != 'undefined'){" +
					"(function(){return parent.parent." + this.FileUpload.OnClientAfterServerResponse + ".apply(parent.parent, arguments);})(sender, args)}}</script>");
				res.Controls.Add(script);
			}

			if (this.FileUpload.OnClientTransferFinished.Length > 0)
			{
				script = new LiteralControl("<script>function " + this.FileUpload.OnClientTransferFinished + "(sender, args) {" +
					"if(typeof parent.parent." + this.FileUpload.OnClientTransferFinished + " != 'undefined'){" +
					"(function(){return parent.parent." + this.FileUpload.OnClientTransferFinished + ".apply(parent.parent, arguments);})(sender, args)}}</script>");
				res.Controls.Add(script);
			}

			res.Controls.Add(this.FileUpload);

			// Add a "brother"
			LinkButton link = new LinkButton();
			link.ID = "uploadButton";
			link.Style[HtmlTextWriterStyle.Display] = "none";
			res.Controls.Add(link);

			return res;
		}

		/// <summary>
		/// Load handler attached by OnFly(Page, GalleryManager); on every load of the uploader it
		/// registers exactly one client script under the key "uploaded".
		/// </summary>
		protected void FileUploadOnLoad(object sender, EventArgs e)
		{
			Obout.Ajax.UI.FileUpload.FileUpload fileUploader = sender as Obout.Ajax.UI.FileUpload.FileUpload;

			// Read from the request's form or query values; either may be null when the request
			// does not carry it.
			string folder = fileUploader.Page.Request["folder"];
			string description = fileUploader.Page.Request["description"];

			// Reply used when nothing is saved: the parent is stopped with an empty name list.
			string script = "setTimeout(function(){parent.__stopIt__('');},0);";

			// Files are saved only when some were posted and a gallery manager was supplied
			// through OnFly(Page, GalleryManager).
			if (fileUploader.PostedFiles.Count > 0 && _galleryManager != null)
			{
				string names = "";

				// initRm runs once, before any file is saved.
				if (fileUploader.Page != null)
					_galleryManager.initRm(fileUploader.Page);

				string uploadMessage = "";

				try
				{
					// Files are saved in posting order; success messages are joined by newlines
					// and the returned names by colons, e.g. two files saved as "a.png" and
					// "b.png" give "a.png:b.png".
					for (int j = 0; j < fileUploader.PostedFiles.Count; j++)
					{
						string resname = _galleryManager.SaveUploadedFile(folder, fileUploader.PostedFiles[j].FileName, description, fileUploader.PostedFiles[j].InputStream);

						if (uploadMessage.Length > 0)
							uploadMessage += "\n";

						uploadMessage += String.Format(_galleryManager.GetField("FileUploaded", "'{0}' uploaded successfully"), fileUploader.PostedFiles[j].FileName);

						if (names.Length > 0)
							names += ":";
						names += resname;
					}

					// Backslashes are escaped first so that the escapes added afterwards for
					// newline, return and quote are not doubled; the result fits inside a
					// double-quoted script string.
					uploadMessage = uploadMessage.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\"", "\\\"");
				}
				catch (Exception exc)
				{
					// On any exception the collected success messages are replaced by the
					// exception message, while names keeps the files saved before the failure.
					uploadMessage = exc.Message.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\"", "\\\"");
				}

				// Deferred with a zero timeout: shows the message, then passes the colon-separated
				// names to the parent.
				script = "setTimeout(function(){alert(\"" + uploadMessage + "\");parent.__stopIt__(\"" + names.Replace("\"", "\\\"") + "\");},0);";
			}

			// Registered through ScriptManager so it is emitted on partial postbacks as well; the
			// final true wraps it in script tags.
			ScriptManager.RegisterClientScriptBlock(fileUploader.Page, fileUploader.Page.GetType(), "uploaded", script, true);
		}

		/// <summary>
		/// Server-side variant of OnFly: the same stylesheet, style block, forwarding functions and
		/// FileUpload, but no pageLoad script and no LinkButton; it hooks FileUploadOnLoad and
		/// stores the gallery manager that handler saves through.
		/// </summary>
		public override Control OnFly(Page page, GalleryManager galleryManager)
		{
			Control res = new Control();

			// Add a cssClass
			string cssClass = page.ClientScript.GetWebResourceUrl(typeof(Popup), "Obout.Ajax.UI.HTMLEditor.Popups.Popup.css");

			HtmlLink css1 = new HtmlLink();
			css1.Href = cssClass;
			css1.Attributes.Add("type", "text/css");
			css1.Attributes.Add("rel", "stylesheet");
			res.Controls.Add(css1);

			LiteralControl style = new LiteralControl("<style type='text/css'> body {overflow: hidden;} .obout_ajax__fileupload input.textbox { min-height: 21px !important; } </style>");
			res.Controls.Add(style);


			// and scripts
			LiteralControl script;

			if (this.FileUpload.OnClientFilesPicked.Length > 0)
			{
				script = new LiteralControl("<script>function " + this.FileUpload.OnClientFilesPicked + "(sender, args) {" +
					"if(typeof parent.parent." + this.FileUpload.OnClientFilesPicked + " != 'undefined'){" +
					"(function(){return parent.parent." + this.FileUpload.OnClientFilesPicked + ".apply(parent.parent, arguments);})(sender, args)}}</script>");
				res.Controls.Add(script);
			}

			if (this.FileUpload.OnClientBeforeUpload.Length > 0)
			{
				script = new LiteralControl("<script>function " + this.FileUpload.OnClientBeforeUpload + "(sender, args) {" +
					"if(typeof parent.parent." + this.FileUpload.OnClientBeforeUpload + " != 'undefined'){" +
					"(function(){return parent.parent." + this.FileUpload.OnClientBeforeUpload + ".apply(parent.parent, arguments);})(sender, args)}}</script>");
				res.Controls.Add(script);
			}

			if (this.FileUpload.OnClientAfterServerResponse.Length > 0)
			{
				script = new LiteralControl("<script>function " + this.FileUpload.OnClientAfterServerResponse + "(sender, args) {" +
					"if(typeof parent.parent." + this.FileUpload.OnClientAfterServerResponse + " != 'undefined'){" +
					"(function(){return parent.parent." + this.FileUpload.OnClientAfterServerResponse + ".apply(parent.parent, arguments);})(sender, args)}}</script>");
				res.Controls.Add(script);
			}

			if (this.FileUpload.OnClientTransferFinished.Length > 0)
			{
				script = new LiteralControl("<script>function " + this.FileUpload.OnClientTransferFinished + "(sender, args) {" +
					"if(typeof parent.parent." + this.FileUpload.OnClientTransferFinished + " != 'undefined'){" +
					"(function(){return parent.parent." + this.FileUpload.OnClientTransferFinished + ".apply(parent.parent, arguments);})(sender, args)}}</script>");
				res.Controls.Add(script);
			}

			res.Controls.Add(this.FileUpload);
			// FileUpload is cached per popup, so each call to this overload adds one more Load
			// handler to the same uploader.
			this.FileUpload.Load += this.FileUploadOnLoad;
			this._galleryManager = galleryManager;

			return res;
		}
		#endregion
		/// <summary>
		/// Fills the popup. With the embedded uploader, a centered iframe goes before the table and
		/// the hidden folder and filesarray inputs are added directly to Content; otherwise a
		/// Location row in the table holds the file input together with those hidden inputs. In
		/// both cases an optional Description row and the hidden answer iframe follow.
		/// </summary>
		protected override void OkCancelFillContent()
		{
			if (UseOboutFileUpload && Iframe != null)
			{
				HtmlGenericControl center = new HtmlGenericControl("center");
				Content.Add(center);
				center.Controls.Add(Iframe);
			}
			_Table.Attributes.Add("cellspacing", "0");
			_Table.Attributes.Add("cellpadding", "2");
			Content.Add(_Table);

			if (!UseOboutFileUpload)
			{
				#region UploadFile
				if (Location != null)
				{
					TableRow trErr = new TableRow();
					_Table.Rows.Add(trErr);
					TableCell tdErr = new TableCell();
					trErr.Cells.Add(tdErr);
					tdErr.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
					tdErr.Controls.Add(new LiteralControl(GetField("Location", "Location")));
					tdErr.Controls.Add(new LiteralControl(": "));
					tdErr.HorizontalAlign = HorizontalAlign.Left;
					tdErr = new TableCell();
					trErr.Cells.Add(tdErr);
					tdErr.Controls.Add(Location);

					_Folder = new HtmlGenericControl("input");
					_Folder.Attributes.Add("type", "hidden");
					_Folder.Attributes.Add("name", "folder");
					_Folder.Attributes.Add("value", "");
					tdErr.Controls.Add(_Folder);

					_FirstFile = new HtmlGenericControl("input");
					_FirstFile.Attributes.Add("type", "hidden");
					_FirstFile.Attributes.Add("name", "filesarray");
					_FirstFile.Attributes.Add("value", "");
					tdErr.Controls.Add(_FirstFile);
				}
				#endregion
			}
			else
			{
				_Folder = new HtmlGenericControl("input");
				_Folder.Attributes.Add("type", "hidden");
				_Folder.Attributes.Add("name", "folder");
				_Folder.Attributes.Add("value", "");
				Content.Add(_Folder);

				_FirstFile = new HtmlGenericControl("input");
				_FirstFile.Attributes.Add("type", "hidden");
				_FirstFile.Attributes.Add("name", "filesarray");
				_FirstFile.Attributes.Add("value", "");
				Content.Add(_FirstFile);
			}

			#region Description
			// Null when ShowDescriptionField is false and no input was created earlier, so the row
			// is skipped.
			if (Description != null)
			{
			    TableRow trErr = new TableRow();
				_Table.Rows.Add(trErr);
				TableCell tdErr = new TableCell();
				trErr.Cells.Add(tdErr);
				tdErr.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				tdErr.Controls.Add(new LiteralControl(GetField("Description", "Description")));
				tdErr.Controls.Add(new LiteralControl(": "));
				tdErr.HorizontalAlign = HorizontalAlign.Left;
				tdErr = new TableCell();
				trErr.Cells.Add(tdErr);
				tdErr.Controls.Add(Description);
			}
			#endregion
			#region Iframe
			// Created anew on every call, so the answer iframe exists once content is filled; it
			// is zero-sized, hidden and named "UplFilePopupIfrAnswer".
			_AnswerIframe = new HtmlGenericControl("iframe");
			_AnswerIframe.Attributes.Add("name", "UplFilePopupIfrAnswer");
			_AnswerIframe.Attributes.Add("src", "");
			_AnswerIframe.Style[HtmlTextWriterStyle.Width] = "0px";
			_AnswerIframe.Style[HtmlTextWriterStyle.Height] = "0px";
			_AnswerIframe.Style[HtmlTextWriterStyle.Display] = "none";
			Content.Add(_AnswerIframe);
			#endregion
		}
		
		#region OnPreRender
		protected override void OnPreRender(EventArgs e)
		{
			if (_Folder != null)
			{
				string folderClientId = _Folder.ClientID;
			}
			if (_FirstFile != null)
			{
				string firstClientId = _FirstFile.ClientID;
			}
			if (_AnswerIframe != null)
			{
				string answerIframeClientId = _AnswerIframe.ClientID;
			}
			if (_Table != null)
			{
				string _TableClientId = _Table.ClientID;
			}
			if (Location != null)
			{
				string _LocationClientId = Location.ClientID;
			}
			if (Description != null)
			{
				string _DescriptionClientId = Description.ClientID;
			}
			
			base.OnPreRender(e);
		}
		#endregion
		#region DescribeComponent
		/// <summary>
		/// Registers client fields under the names folder, filesarray, answerIframe, location and
		/// description, only for elements that exist and have a non-empty client id, then builds
		/// the base descriptor.
		/// </summary>
		protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
		{
			#region Anonymous
			if (_Folder != null && _Folder.ClientID.Length > 0)
				RegisteredFields.Add(new RegisteredField("folder", _Folder));
			if (_FirstFile != null && _FirstFile.ClientID.Length > 0)
				RegisteredFields.Add(new RegisteredField("filesarray", _FirstFile));
			if (_AnswerIframe != null && _AnswerIframe.ClientID.Length > 0)
				RegisteredFields.Add(new RegisteredField("answerIframe", _AnswerIframe));
			#endregion

			if (Location != null && Location.ClientID != null && Location.ClientID.Length > 0)
				RegisteredFields.Add(new RegisteredField("location", Location));

			if (Description != null && Description.ClientID.Length > 0)
				RegisteredFields.Add(new RegisteredField("description", Description));

			#region Script

			base.DescribeComponent(descriptor);
			#endregion
		}
		#endregion

		/// <summary>
		/// The uploader's stylesheet is registered only when the uploader is embedded, and before
		/// the base load logic runs.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if (UseOboutFileUpload)
			{
				ScriptObjectBuilder.RegisterCss(this, this.FileUpload.getStyleFileUrl(this.Page));
			}
			base.OnLoad(e);
		}

		#endregion

		#region Members

		// all
		Table _Table = new Table();

		/// <summary>
		/// These three are created by OkCancelFillContent and stay null until it runs.
		/// </summary>
		HtmlGenericControl _Folder;
		HtmlGenericControl _FirstFile;
		HtmlGenericControl _AnswerIframe;

		/// <summary>
		/// Set only by OnFly(Page, GalleryManager); while it is null, FileUploadOnLoad saves
		/// nothing.
		/// </summary>
		GalleryManager _galleryManager;

		// for embedded FileUpload
		bool _UseOboutFileUpload = true;

		bool _ShowDescriptionField = true;

		#endregion
	}
}
