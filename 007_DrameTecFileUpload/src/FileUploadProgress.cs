/*
 * Provides an ASP.NET server control that shows upload progress for a form and exposes the files
 * an upload pipeline has already written to a temp folder. On a request whose
 * DrameTecFileUploadSessionId query value passes UploadProgressModule.checkGuid, OnInit either
 * answers a progress poll through UploadProgressHandler or rebuilds the posted files from numbered
 * temp files into Files, and an Unload handler closes their streams. On other requests Render gets
 * an access key from UploadProgressModule, writes a hidden key field and the progress markup, and
 * registers a startup script that builds the client-side progress object from the control's
 * properties. AllowedFileFormats and Format carry per-extension size limits into that script, and
 * ScriptManagerHelperAJAXPage uses reflection to read whether the page is in a callback.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using valtaVio;

namespace DrameTec.FileUpload
{
	[
	ValidationProperty("Content"),
	ParseChildren(true),
	PersistChildren(false)
	]
	public class FileUploadProgress : Control, INamingContainer
	{
		private AllowedFileFormats _AllowedFileFormats;
		private OboutFileCollection _Files;
		private bool _RootRequest;
		private bool _Polling;
		private bool _PreservePlace;
		/// <summary>
		/// Written unchanged as an integer argument into the client constructor call built in
		/// Render.
		/// </summary>
		private int _RefreshPeriod = 100;
		private string _OnClientProgressRefreshed = "";
		private string _OnClientProgressStopped = "";
		private string _FormClientID = "";
		private string _OnClientProgressStarted = "";
		private string _OnClientSubmitting = "";
		private bool _ShowUploadedFiles;
		private string _OnClientFileRejected = "";
		private string _OnClientFileCleared = "";
		private string _OnClientServerException = "";
		private bool _IgnoreStatusPanel;
		private string _LocalizationFile = "";
		private string _StyleFile = "";
		private string _TimeFormat = "";
		private bool _InnerFiles;

		/// <summary>
		/// Read once, when the type is initialized, from the assembly that holds this control.
		/// </summary>
		private static string _version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		public static string Version
		{
			get { return _version; }
		}
		/// <summary>
		/// Returns true when there is no HTTP context, when the site reports design mode, or when
		/// reading either of them throws. Returns false at run time with no site. Render and OnInit
		/// use it to skip request access and to fill in sample values.
		/// </summary>
		private bool Design()
		{
			try
			{
				bool design = false;
				if (Context == null)
				{
					design = true;
				}
				else if (Site != null)
				{
					design = Site.DesignMode;
				}
				else
				{
					design = false;
				}
				return design;
			}
			catch
			{
				return true;
			}
		}
		
		
		[System.ComponentModel.NotifyParentProperty(true), System.ComponentModel.Description("AllowedFileFormats collection."), System.Web.UI.PersistenceModeAttribute(System.Web.UI.PersistenceMode.InnerProperty), System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public AllowedFileFormats AllowedFileFormats
		{
			get
			{
				if (_AllowedFileFormats == null)
				{
					_AllowedFileFormats = new AllowedFileFormats();
				}
				return _AllowedFileFormats;
			}
		}

		
		[System.ComponentModel.Browsable(false), System.ComponentModel.NotifyParentProperty(false), System.ComponentModel.Description("Posted files."), System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public OboutFileCollection Files
		{
			get
			{
				if (_Files == null)
				{
					_Files = new OboutFileCollection();
				}
				return _Files;
			}
		}

		
		/// <summary>
		/// Joins the names of the posted files with semicolons, so files "a.txt" and "b.png" give
		/// "a.txt;b.png". With no files it gives an empty string, which validators see as an empty
		/// value.
		/// </summary>
		[System.ComponentModel.Browsable(false), System.ComponentModel.Description("Names of the posted files (the value validators check).")]
		public string Content
		{
			get
			{
				string content = "";
				for (int i = 0; i < Files.Count; i++)
				{
					content += (i > 0 ? ";" : "") + Files[i].FileName;
				}
				return content;
			}
		}

		
		[System.ComponentModel.Category("Behavior"), System.ComponentModel.Bindable(true), System.ComponentModel.Description("Call handler from root")]
		public bool RootRequest
		{
			get
			{
				return _RootRequest;
			}
			set
			{
				_RootRequest = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets a value indicating whether the polling is executing via the URL of the current page (true), or if it is getting the current uploading status via DrameTec.UploadProgressHandler.aspx defined in Web.config file (false).")]
		public bool Polling
		{
			get
			{
				return _Polling;
			}
			set
			{
				_Polling = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets a value indicating whether to preserve space for the control, or insert it when progress is on.")]
		public bool PreservePlace
		{
			get
			{
				return _PreservePlace;
			}
			set
			{
				_PreservePlace = value;
			}
		}
		
		
		/// <summary>
		/// Reads and writes PreservePlace, so both names share one value.
		/// </summary>
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets a value indicating whether to preserve space for the control, or insert it when progress is on.")]
		public bool PreserveSpace
		{
			get
			{
				return PreservePlace;
			}
			set
			{
				PreservePlace = value;
			}
		}
		
		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets a value indicating whether to show uploaded files list inside this Control, or do not show them.")]
		public bool ShowUploadedFiles
		{
			get
			{
				return _ShowUploadedFiles;
			}
			set
			{
				_ShowUploadedFiles = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets a value indicating whether to ignore StatusPanel controls and do full postback when no files to upload,  or do partial postback for the StatusPanel controls.")]
		public bool IgnoreStatusPanel
		{
			get
			{
				return _IgnoreStatusPanel;
			}
			set
			{
				_IgnoreStatusPanel = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets refresh period for getting current uploading status.")]
		public int RefreshPeriod
		{
			get
			{
				return _RefreshPeriod;
			}
			set
			{
				_RefreshPeriod = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets the client-side function called on every UploadFileProgress refreshing.")]
		public string OnClientProgressRefreshed
		{
			get
			{
				return _OnClientProgressRefreshed;
			}
			set
			{
				_OnClientProgressRefreshed = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets the client-side function called before UploadFileProgress closed.")]
		public string OnClientProgressStopped
		{
			get
			{
				return _OnClientProgressStopped;
			}
			set
			{
				_OnClientProgressStopped = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets the client ID of the Form where File Uploading Progress should be registered.")]
		public string FormClientID
		{
			get
			{
				return _FormClientID;
			}
			set
			{
				_FormClientID = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets the client-side function called before UploadFileProgress opened.")]
		public string OnClientProgressStarted
		{
			get
			{
				return _OnClientProgressStarted;
			}
			set
			{
				_OnClientProgressStarted = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets the client-side function called on Form submitting.")]
		public string OnClientSubmitting
		{
			get
			{
				return _OnClientSubmitting;
			}
			set
			{
				_OnClientSubmitting = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets the client-side function called on file rejected (size limitation).")]
		public string OnClientFileRejected
		{
			get
			{
				return _OnClientFileRejected;
			}
			set
			{
				_OnClientFileRejected = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets the client-side function called on file cleared (Extension limitation).")]
		public string OnClientFileCleared
		{
			get
			{
				return _OnClientFileCleared;
			}
			set
			{
				_OnClientFileCleared = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets the client-side function called on Server-side exception.")]
		public string OnClientServerException
		{
			get
			{
				return _OnClientServerException;
			}
			set
			{
				_OnClientServerException = value;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Gets/sets the relative path of the Localization File.")]
		public string LocalizationFile
		{
			get { return _LocalizationFile; }
			set
			{
				// After resolving the URL, removes any cookieless-session segment of the form
				// "(S(id))/", so "/app/(S(ab12))/loc.xml" becomes "/app/loc.xml" and the stored
				// path does not carry one session's id.
				string v = ResolveUrl(value);
				Regex r = new Regex(@"(\(S\([A-Za-z0-9_]+\)\)/)", RegexOptions.Compiled);
				v = r.Replace(v, "");
				_LocalizationFile = v;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Gets/sets the relative path of the Style File.")]
		public string StyleFile
		{
			get
			{
				return _StyleFile;
			}
			set
			{
				string v = ResolveUrl(value);
				Regex r = new Regex(@"(\(S\([A-Za-z0-9_]+\)\)/)", RegexOptions.Compiled);
				v = r.Replace(v, "");
				_StyleFile = v;
			}
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Gets/sets the Time Format.")]
		public string TimeFormat
		{
			get { return _TimeFormat; }
			set { _TimeFormat = value; }
		}

		
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Gets/sets a value indicating whether to use Inner Files.")]
		public bool InnerFiles
		{
			get
			{
				// The first read copies the field's default (false) into ViewState, so later reads
				// and post-backs use the ViewState value.
				if (ViewState["InnerFiles"] == null)
				{
					ViewState["InnerFiles"] = _InnerFiles;
				}
				return (bool)ViewState["InnerFiles"];
			}
			set { ViewState["InnerFiles"] = value; }
		}

		
		/// <summary>
		/// Runs only at run time. Only requests with a session id that is non-empty and not
		/// "SecurityException" go further; the same literal is what Render writes as the key when
		/// GetAccessKey raises a SecurityException.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
		{
			if (Design())
			{
				return;
			}

			string formSessionId = Page.Request.QueryString["DrameTecFileUploadSessionId"];
			if (formSessionId != null && formSessionId.Length > 0 && formSessionId != "SecurityException")
			{
				string isProgressPolling = Page.Request.QueryString["DrameTecFileUploadPolling"];
				if (isProgressPolling != null && isProgressPolling.Length > 0)
				{
					// A polling request is answered here and the method returns before any temp
					// file is read.
					UploadProgressHandler.HandlePoll(Context);
					return;
				}

				// The id is used to build file paths below, so only ids accepted by checkGuid
				// reach the file lookups.
				if (!UploadProgressModule.checkGuid(formSessionId))
				{
					return;
				}

				string tmpDir = UploadProgressModule.getTempFolderName() + Path.DirectorySeparatorChar;

				// Temp files are numbered from 0. Reading stops at the first missing content file,
				// so files 0, 1 and 3 yield only entries 0 and 1.
				int i = 0;
				while (File.Exists(tmpDir + "content_" + formSessionId + "_" + i + ".OboutUploadTemp"))
				{
					string tmpFileContent = tmpDir + "content_" + formSessionId + "_" + i + ".OboutUploadTemp";
					string xfileName = "";
					string xcontentType = "";
					string xinputName = "";
					StreamReader tmpFileInfo = null;

					// The file-name, input-name and content-type side files are optional; a
					// missing one leaves that value as an empty string.
					if (File.Exists(tmpDir + "filename_" + formSessionId + "_" + i + ".OboutUploadTemp"))
					{
						tmpFileInfo = new StreamReader(tmpDir + "filename_" + formSessionId + "_" + i + ".OboutUploadTemp");
						xfileName = tmpFileInfo.ReadToEnd();
						tmpFileInfo.Close();
					}
					if (File.Exists(tmpDir + "inputname_" + formSessionId + "_" + i + ".OboutUploadTemp"))
					{
						tmpFileInfo = new StreamReader(tmpDir + "inputname_" + formSessionId + "_" + i + ".OboutUploadTemp");
						xinputName = tmpFileInfo.ReadToEnd();
						tmpFileInfo.Close();
					}
					if (File.Exists(tmpDir + "contype_" + formSessionId + "_" + i + ".OboutUploadTemp"))
					{
						tmpFileInfo = new StreamReader(tmpDir + "contype_" + formSessionId + "_" + i + ".OboutUploadTemp");
						xcontentType = tmpFileInfo.ReadToEnd();
						tmpFileInfo.Close();
					}

					// Each OboutPostedFile opens a read stream on its content file here, so
					// streams stay open until the Unload handler closes them.
					Files.Add(new OboutPostedFile(tmpFileContent, xfileName, xcontentType, xinputName));
					
					i++;
				}

				// The close handler is attached only when at least one file was loaded.
				if (Files.Count > 0)
				{
					Unload += new EventHandler(FileUploadProgress_Unload);
				}
			}
		}
		
		
		/// <summary>
		/// Closes every posted file's stream so the temp files are no longer held open after the
		/// request. Errors from closing are ignored, so one failed close does not stop the rest.
		/// </summary>
		protected void FileUploadProgress_Unload(object sender, System.EventArgs e)
		{
			for (int i = 0; i < Files.Count; i++)
			{
				try
				{
					Files[i].InputStream.Close();
				}
				catch
				{
				}
			}
		}
		
		
		protected override void OnLoad(System.EventArgs e)
		{
		}
		
		
		/// <summary>
		/// Writes nothing for the request that carries a valid upload session, and nothing during
		/// an AJAX callback unless the control sits inside a callback panel. Otherwise it writes
		/// the script and stylesheet once per page, the hidden key field, the progress markup, and
		/// a startup script. A notice block is rendered as well whenever Modules.Expired() is true.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			// A set StyleFile is used as the stylesheet URL; otherwise the embedded Style.css
			// resource is used.
			string styleUrl = StyleFile.Length > 0 ? StyleFile : Page.ClientScript.GetWebResourceUrl(this.GetType(), "DrameTec.FileUpload.Resources.Style.css");
			if (!Modules.ExpiredLast())
			{
				ScriptManagerHelperAJAXPage scriptManagerHelperAJAXPage = new ScriptManagerHelperAJAXPage(this);
				if (scriptManagerHelperAJAXPage.IsAJAXPage)
				{
					if (scriptManagerHelperAJAXPage.IsCallback)
					{
						// Walks up from the parent to the page and stops at the first container
						// whose type name contains "callbackpanel" or "updatepanel". Only a
						// callback panel lets rendering go on during a callback.
						Control parent = this.Parent;
						bool isCallbackPanel = false;
						while (parent != this.Page)
						{
							string parentName = parent.GetType().ToString().ToLower();
							if (parentName.IndexOf("callbackpanel") >= 0 || parentName.IndexOf("updatepanel") >= 0)
							{
								if (parentName.IndexOf("callbackpanel") >= 0)
								{
									isCallbackPanel = true;
								}
								break;
							}
							parent = parent.Parent;
						}
						if (!isCallbackPanel)
						{
							return;
						}
					}
				}
				
				string formSessionId = "";
				if (!Design())
				{
					string formId = Page.Request.QueryString["DrameTecFileUploadSessionId"];
					if (formId != null && formId.Length > 0)
					{
						formSessionId = formId;
					}
				}
				// A valid session id means this request is the upload itself, so no markup or
				// script is written.
				if (formSessionId.Length > 0 && formSessionId != "SecurityException" && UploadProgressModule.checkGuid(formSessionId))
				{
					return;
				}

				string uploadKey = "12345";
				if (!Design())
				{
					try
					{
						// A SecurityException from GetAccessKey is logged and replaced by the
						// literal key "SecurityException"; any other exception is logged and
						// thrown again.
						uploadKey = UploadProgressModule.GetAccessKey(this.AllowedFileFormats, this.InnerFiles, formSessionId);
					}
					catch (Exception exc)
					{
						UploadProgressModule.Log("GetAccessKey exception (" + exc.GetType().FullName + "): " + exc.Message, null);
						if (exc.GetType().FullName != "System.Security.SecurityException")
						{
							throw exc;
						}
						else
						{
							uploadKey = "SecurityException";
						}
					}
				}
				// Throws unless the control is inside a server-side form, before any markup is
				// written.
				Page.VerifyRenderingInServerForm(this);
				// Keeps everything up to the last slash of the request path and appends the
				// handler name, so "/app/sub/page.aspx" gives
				// "/app/sub/DrameTec.UploadProgressHandler.aspx". With RootRequest the bare
				// handler name is used instead; with Polling the URL stays empty.
				Regex r = new Regex(@"((?:[^/]*/)*)(\S+)", RegexOptions.Compiled);
				string handlerUrl = "";
				if (!Design() && !Polling)
				{
					if (RootRequest)
					{
						handlerUrl = "DrameTec.UploadProgressHandler.aspx";
					}
					else
					{
						handlerUrl = r.Replace(Page.Request.Path, "$1DrameTec.UploadProgressHandler.aspx");
					}
				}
				FieldsReader localizationReader = new FieldsReader(Page, LocalizationFile, Design());

				// An empty client script block under a fixed key marks the page, so when several
				// of these controls share a page the script and stylesheet tags are written only
				// by the first one.
				if (!Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "valtaVioProgress"))
				{
					Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "valtaVioProgress", "");
					writer.Write("<script type=\"text/javascript\" src=\"" + Page.ClientScript.GetWebResourceUrl(this.GetType(), "DrameTec.FileUpload.Resources.obfus.ClientSide.js") + "\"></script>");
					writer.Write("<link rel=\"stylesheet\" href=\"" + styleUrl + "\" media=\"all\" />");
				}

				if (!Design())
				{
					// The script reads these hidden images and the spans below by ids built from
					// this control's ClientID.
					writer.Write("<img id=\"" + this.ClientID + "_ProgressImage\" style=\"display: none;\">");
					writer.Write("<img id=\"" + this.ClientID + "_RemainderImage\" style=\"display: none;\">");
				}

				// The hidden field's name and id include ClientID, so each control on a page posts
				// its own key.
				writer.Write("<input type=\"hidden\" name=\"__DrameTecFileUploadKey__" + this.ClientID + "\" id=\"__DrameTecFileUploadKey__" + this.ClientID + "\" value=\"" + uploadKey + "\" >");

				writer.Write("<div id=\"" + this.ClientID + "\" style=\"");
		
		
				// At run time the panel starts hidden; display:none takes no room, while
				// visibility:hidden with PreservePlace keeps the panel's space in the layout.
				if (!Design())
				{
					if (!PreservePlace)
					{
						writer.Write("display:none;");
					}
					else
					{
						writer.Write("visibility:hidden;");
					}
				}
		
				writer.Write("\" class=\"FileUploadProgress_MainDiv\">");
		
				writer.Write("<div class=\"FileUploadProgress_Bar\">");
		
				if (!Design())
				{
					writer.Write("<div class=\"FileUploadProgress_ProgressBar\" id=\"" + ClientID + "_PrimaryProgress\"></div>");
				}
				else
				{
					// In design mode the bar is drawn half full, and the embedded progress image
					// is set inline only when no custom StyleFile is in use.
					writer.Write("<div class=\"FileUploadProgress_ProgressBar\" style=\"width:50%;");
					if (StyleFile.Length == 0)
					{
						writer.Write(" background-image: url(" + Page.ClientScript.GetWebResourceUrl(this.GetType(), "DrameTec.FileUpload.Resources.progress.gif") + ");");
					}
					writer.Write("\"></div>");
				}
		
				writer.Write("<div id=\"" + ClientID + "_PrimaryRemainder\"></div></div>");
		
				writer.Write("<div class=\"FileUploadProgress_Primary\">");
				// Each label is fetched by key from localizationReader, with the English text
				// passed as the second argument of Get.
				writer.Write(localizationReader.Get("uploaded", "Uploaded"));
				writer.Write("&nbsp<span id=\"" + ClientID + "_PrimaryPercent\">" + (Design() ? "50" : "") + "</span>%");
				writer.Write("&nbsp;(<span id=\"" + ClientID + "_PrimaryValue\">" + (Design() ? "50b" : "") + "</span>)");
				writer.Write("&nbsp;");
				writer.Write(localizationReader.Get("total", "Total"));
				writer.Write("&nbsp;<span id=\"" + ClientID + "_PrimaryTotal\">" + (Design() ? "100b" : "") + "</span></div>");
		
				writer.Write("<div id=\"" + ClientID + "_SecondaryPanel\" class=\"FileUploadProgress_Secondary\">");
				writer.Write(localizationReader.Get("uploaded", "Uploaded"));
				writer.Write("&nbsp;<span id=\"" + ClientID + "_SecondaryValue\">" + (Design() ? "1" : "") + "</span>&nbsp;<span id=\"" + ClientID + "_FilesWord\">" + (Design() ? "" : localizationReader.Get("files", "files")) + "</span><span id=\"" + ClientID + "_FileWord\">" + localizationReader.Get("file", "file") + "</span>&nbsp;" + localizationReader.Get("from", "from"));
				writer.Write("&nbsp;<span id=\"" + ClientID + "_SecondaryTotal\">" + (Design() ? "2" : "") + "</span></div>");
		
				writer.Write("<div class=\"FileUploadProgress_Current\"><span id=\"" + ClientID + "_Uploading\">" + localizationReader.Get("uploading-file", "Uploading file") + "</span><span id=\"" + ClientID + "_Uploaded\">" + (Design() ? "" : localizationReader.Get("last-uploaded-file", "Last uploaded file")) + "</span>:&nbsp;<span id=\"" + ClientID + "_CurrentOperationText\">" + (Design() ? "text.txt" : "") + "</span><span class=\"FileUploadProgress_Primary\"  id=\"" + ClientID + "_ServerWork\"></span></div>");
		
				writer.Write("<div class=\"FileUploadProgress_Status\">" + localizationReader.Get("elapsed-time", "Elapsed time") + ":&nbsp;<span id=\"" + ClientID + "_TimeElapsed\">" + (Design() ? this.getDesignTime() : "") + "</span>");
				writer.Write("&nbsp;" + localizationReader.Get("estimated-time", "Estimated time") + ":&nbsp;<span id=\"" + ClientID + "_TimeEstimated\">" + (Design() ? this.getDesignTime() : "") + "</span>");
				writer.Write("&nbsp;" + localizationReader.Get("speed", "Speed") + ":&nbsp;<span id=\"" + ClientID + "_Speed\"></span>" + (Design() ? "100Kb/s" : "") + "</div>");
		
				// The uploaded-files list markup, with its hidden status labels, is written only
				// when ShowUploadedFiles is on.
				if (ShowUploadedFiles)
				{
					writer.Write("<span id=\"" + ClientID + "_SessionLost\" style=\"display:none;\">&nbsp;&nbsp;(" + localizationReader.Get("session-lost", "Session lost") + ")</span>");
					writer.Write("<span id=\"" + ClientID + "_UploadedListFileCanceled\" style=\"display:none;\">&nbsp;&nbsp;" + localizationReader.Get("rejected", "rejected") + "</span>");
					writer.Write("<span id=\"" + ClientID + "_UploadedListFileText\" style=\"display:none;\">&nbsp;&nbsp;" + localizationReader.Get("uploaded", "Uploaded").ToLower() + "</span>");
					writer.Write("<table id=\"" + this.ClientID + "_UploadedListTable\" class=\"FileUploadProgress_UploadedListTable\" border=0 cellPadding=0 cellSpacing=0 ></table>");
				}
		
				writer.Write("</div>");

				// Registered once per ClientID, so rendering the same control twice does not add a
				// second constructor call.
				if (!Design() && !Page.ClientScript.IsStartupScriptRegistered(this.ClientID + "_script"))
				{
					StringBuilder strScript = new StringBuilder();
					// The arguments are positional, so their order must stay as the client
					// constructor expects. Client function names are inserted unquoted as script
					// expressions, and an empty one becomes null.
					strScript.Append("var " + this.ClientID + "_obj = new DrameTec.FileUploadProgress(");
					strScript.Append("\"" + this.ClientID + "\",");
					strScript.Append("\"" + uploadKey + "\",");
					strScript.Append("\"" + Page.ClientScript.GetWebResourceUrl(this.GetType(), "DrameTec.FileUpload.Resources.progress.gif") + "\",");

					strScript.Append("\"" + handlerUrl + "\",");
					strScript.Append(this.RefreshPeriod.ToString() + ",");
					strScript.Append("\"" + FormClientID + "\",");
					strScript.Append((OnClientProgressRefreshed.Length == 0 ? "null" : OnClientProgressRefreshed) + ",");
					strScript.Append((OnClientSubmitting.Length == 0 ? "null" : OnClientSubmitting) + ",");
					strScript.Append((OnClientProgressStarted.Length == 0 ? "null" : OnClientProgressStarted) + ",");
					strScript.Append((OnClientProgressStopped.Length == 0 ? "null" : OnClientProgressStopped) + ",");
					strScript.Append(ShowUploadedFiles.ToString().ToLower() + ",");
					strScript.Append(PreservePlace.ToString().ToLower() + ",");
					strScript.Append((TimeFormat.Length == 0 ? "null" : "\"" + TimeFormat + "\"") + ",");
					strScript.Append((OnClientFileRejected.Length == 0 ? "null" : OnClientFileRejected) + ",");
					strScript.Append((OnClientServerException.Length == 0 ? "null" : OnClientServerException) + ",");
					// Only formats with a non-empty Ext are emitted, as [ext, maxBytes] pairs.
					// Formats ("jpg",1000), ("",5), ("png",-1) give [["jpg",1000],["png",-1]].
					strScript.Append("[");
					int formatsCount = 0;
					for (int i = 0; i < this.AllowedFileFormats.Count; i++)
					{
						Format format = this.AllowedFileFormats[i];
						if(format.Ext.Length > 0)
						{
							if(formatsCount > 0)
							{
								strScript.Append(",");
							}
							strScript.Append("[");
							strScript.Append("\"" + format.Ext.ToLower() + "\"," + format.MaxByteSize.ToString());

							strScript.Append("]");
							formatsCount++;
						}
					}
					strScript.Append("],");

					strScript.Append((OnClientFileCleared.Length == 0 ? "null" : OnClientFileCleared) + ",");
					// Last argument; no trailing comma follows it before the closing parenthesis.
					strScript.Append(IgnoreStatusPanel.ToString().ToLower());
					strScript.Append(");\n");
					Page.ClientScript.RegisterStartupScript(this.GetType(), this.ClientID + "_script", strScript.ToString(), true);
				}
			}

			if (Modules.Expired())
			{
				// The stylesheet link is written again here because, when ExpiredLast() is true,
				// the earlier branch that writes it was skipped.
				if (Modules.ExpiredLast())
				{
					writer.Write("<link rel=\"stylesheet\" href=\"" + styleUrl + "\" media=\"all\" />");
				}
				Literal expired = new Literal();
				expired.Text = "<div id=\"ob_" + ClientID + "TrialDiv\" class=\"FileUploadProgress_MainDiv\" style=\"position:relative; top:0px; left:0px; border:1px solid gray; background-color:white; padding:5px; color:gray; font:11px Verdana; text-align:center !important\">";
				expired.Text += "<b>obout FileUploadProgress</b><br /><br />Evaluation has expired.<br /><a href=\"http://www.components.example/inc/purchase.aspx\">Info...</a>";
				expired.Text += "</div>";
				expired.RenderControl(writer);
			}

			writer.Flush();
		}
		
		
		/// <summary>
		/// Builds the sample time shown in design mode from TimeFormat, or from
		/// "%HOURS%:%MINUTES%:%SECONDS%s" when that is empty, which gives "00:00:10s".
		/// </summary>
		private string getDesignTime()
		{
			string timeStr = TimeFormat;
			if(timeStr.Length == 0)
			{
				timeStr = "%HOURS%:%MINUTES%:%SECONDS%s";
			}
			Regex rHours = new Regex(@"%HOURS%", RegexOptions.Compiled);
			timeStr = rHours.Replace(timeStr, "00");
			Regex rMinutes = new Regex(@"%MINUTES%", RegexOptions.Compiled);
			timeStr = rMinutes.Replace(timeStr, "00");
			Regex rSeconds = new Regex(@"%SECONDS%", RegexOptions.Compiled);
			timeStr = rSeconds.Replace(timeStr, "10");
			return timeStr;
		}
	}

	/// <summary>
	/// Typed list of Format entries filled from inner markup; Render reads it when building the
	/// client script, and it is also passed to GetAccessKey.
	/// </summary>
	public class AllowedFileFormats : System.Collections.CollectionBase
	{
		public int Add(Format i)
		{
			return List.Add(i);
		}
		public void Remove(int i) { List.RemoveAt(i);}
		public Format this[int index]
			{
			get{return ((Format) (List[index]));}
		}
	}

	/// <summary>
	/// One allowed extension and its byte limit, written into the client script as an [ext,
	/// maxBytes] pair.
	/// </summary>
	public class Format {
		private string _Ext = "";
		public string Ext
		{
			get { return _Ext; }
			set
			{
				// Rejects &, ?, =, \, / and the double quote; a quote would end the string literal
				// that Render writes around the extension. A null value throws when IndexOf is
				// called on it.
				if(
					value.IndexOf('&') >= 0 ||
					value.IndexOf('?') >= 0 ||
					value.IndexOf('=') >= 0 ||
					value.IndexOf('\\') >= 0 ||
					value.IndexOf('/') >= 0 ||
					value.IndexOf('"') >= 0
					)
				{
					throw new Exception("Not correct character in file's extension");
				}
				// Stored in lower case, so "JPG" and "jpg" emit the same value.
				_Ext = value.ToLower();
			}
		}
		
		/// <summary>
		/// Stays -1 unless set, and is emitted as -1.
		/// </summary>
		private long _MaxByteSize = -1;
		public long MaxByteSize
		{
			get { return _MaxByteSize; }
			set { _MaxByteSize = value; }
		}
	}

	public sealed class OboutFileCollection : CollectionBase
	{
		public int Add(OboutPostedFile i)
		{
			return List.Add(i);
		}
		public void Remove(int i) { List.RemoveAt(i);}
		public OboutPostedFile this[int index]
		{
			get{return ((OboutPostedFile) (List[index]));}
		}
	}

	/// <summary>
	/// One uploaded file rebuilt from the temp folder; it reads from the temp content file instead
	/// of the request.
	/// </summary>
	public class OboutPostedFile
	{
		private int _ContentLength = -1;
		public int ContentLength
		{
			get { return this._ContentLength; }
		}

		private string _ContentType = "";
		public string ContentType
		{
			get { return this._ContentType; }
		}

		private string _FileName = "";
		public string FileName
		{
			get { return this._FileName; }
		}

		private string _InputName = "";
		public string InputName
		{
			get { return this._InputName; }
		}

		private Stream _InputStream = null;
		public Stream InputStream
		{
			get { return this._InputStream; }
		}

		private string _OriginalFilePath = "";
		internal OboutPostedFile(string originalPath, string fileName, string contentType, string inputName)
		{
			this._FileName = fileName;
			this._ContentType = contentType;
			this._OriginalFilePath = originalPath;
			this._InputName = inputName;
			// The stream is opened read-only in the constructor and stays open until the control's
			// Unload handler closes it.
			this._InputStream = new FileStream(originalPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			// Capped at int.MaxValue, so a 3 GB file reports 2147483647 while InputStream.Length
			// still gives the real size.
			this._ContentLength = (int)Math.Min(_InputStream.Length, (long)int.MaxValue);
		}
		public void SaveAs(string filename)
		{
			// Copies the temp content file to the target and overwrites an existing file;
			// InputStream is not touched.
			File.Copy(this._OriginalFilePath, filename, true);
		}
	}

	/// <summary>
	/// Finds out by reflection whether the page derives from the type named DrameTec.alriLia and,
	/// if so, reads that page's IsCallback property.
	/// </summary>
	internal class ScriptManagerHelperAJAXPage
	{
		private Type smType;
		private object AJAXSM;

		private bool isAJAXPage = false;
		public bool IsAJAXPage
		{
			get
			{
				return this.isAJAXPage;
			}
		}
		private bool isCallback = false;
		public bool IsCallback
		{
			get
			{
				return this.isCallback;
			}
		}
		
		/// <summary>
		/// With no page both flags stay false. Otherwise it walks the page's base types until it
		/// reaches System.Web.UI.Page or finds the matching type name.
		/// </summary>
		public ScriptManagerHelperAJAXPage(Control control)
		{
			if (control.Page == null)
			{
				return;
			}
			smType = control.Page.GetType();
			while (smType.FullName != "System.Web.UI.Page")
			{
				if (smType.FullName == "DrameTec.alriLia")
				{
					this.isAJAXPage = true;
					this.AJAXSM = control.Page;
					// The property is looked up on the page's concrete type, which also finds an
					// IsCallback it inherits.
					smType = this.AJAXSM.GetType();
					
					// Public instance property, matched without regard to case.
					BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
					PropertyInfo propertyIsCallback = smType.GetProperty("IsCallback", flags);
                    if (propertyIsCallback == null)
					{
						break;
					}
					// A failed read is ignored, leaving IsCallback false, so Render treats the
					// request as not being a callback.
					try
					{
						this.isCallback = (bool)propertyIsCallback.GetValue(this.AJAXSM, null);
					}
					catch
					{}
					break;
				}
				smType = smType.BaseType;
			}
		}
		
	}
}
