/*
 * Serves two kinds of request: one renders an upload button as a JPEG from query-string colours,
 * localized text and three background images, and the other receives one uploaded file and writes
 * its content, original name and content type to three files in a temp folder, named from a
 * client-supplied identifier. PostedFileInfo later wraps such a stored content file, opening a
 * read stream on it and copying it on SaveAs. BeforeFileSaveEventArgs carries that wrapper with a
 * target folder, a replaceable file name and the inherited Cancel flag. The temp folder comes from
 * a MachineKey-protected query value, then the system temp path, then the machine "temp"
 * environment variable.
 */
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Reflection;
using System.Web.UI;

using System.Drawing;
using System.Drawing.Drawing2D;

using Size = System.Drawing.Size;


namespace Obout.Ajax.UI.FileUpload
{
    /// <summary>
    /// Summary description for PostedFileInfo
    /// </summary>
    public class PostedFileInfo
    {
        /// <summary>
        /// A length of -1 is only the initial value; the constructor replaces it with the real,
        /// capped length.
        /// </summary>
        private int _ContentLength = -1;
        private string _ContentType = "";
        private string _FileName = "";
        Stream _InputStream;
        private string _OriginalFilePath = "";

        internal PostedFileInfo(string originalPath, string fileName, string contentType)
        {
            _FileName = fileName;
            _ContentType = contentType;
            _OriginalFilePath = originalPath;

            // The file is opened read-only when the object is built, so the path must exist by
            // then; a missing file throws from the constructor.
            _InputStream = new FileStream(originalPath, FileMode.Open, FileAccess.Read);
            // The length is clamped to int range; for example, a 3 GB file reports 2147483647
            // here, although InputStream.Length still gives the true size.
            _ContentLength = (int)Math.Min(_InputStream.Length, (long)int.MaxValue);
        }

        public int ContentLength
        {
            get { return _ContentLength; }
        }

        public string ContentType
        {
            get { return _ContentType; }
        }
        public string FileName
        {
            get { return _FileName; }
        }
        public Stream InputStream
        {
            get { return _InputStream; }
        }
        public void SaveAs(string filename)
        {
            // Copies from the stored path rather than reading InputStream, so the result does not
            // depend on the stream's position; the true argument replaces any existing target
            // file.
            File.Copy(_OriginalFilePath, filename, true);
        }
    }

    /// <summary>
    /// FileName starts as the posted name and can be reassigned by a handler, while FileInfo and
    /// AbsFolderPath are fixed at construction.
    /// </summary>
    public class BeforeFileSaveEventArgs : System.ComponentModel.CancelEventArgs
    {
        private PostedFileInfo _PostedFileInfo;
        private string _AbsFolderPath;
        private string _FileName;

        public BeforeFileSaveEventArgs(PostedFileInfo postedFileInfo, string saveFolderPath)
        {
            _PostedFileInfo = postedFileInfo;
            _AbsFolderPath = saveFolderPath;
            _FileName = postedFileInfo.FileName;
        }

        public PostedFileInfo FileInfo { get { return _PostedFileInfo; } }
        public string FileName { get { return _FileName; } set { _FileName = value; } }
        public string AbsFolderPath { get { return _AbsFolderPath; } }
    }
}

namespace Obout.Ajax.UI.FileUpload
{
    /// <summary>
    /// This handler is used to upload files. 
    /// The control calls an instance of this handler through AJAX, to upload selected files, one by one.
    /// It is also used for displaying the image of the upload button.
    /// </summary>
    public class FileUploadHandler : System.Web.IHttpHandler
    {
        /// <summary>
        /// Resolves the temp folder for this request, then hands the work to the static overload,
        /// which takes the folder as a parameter.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            processRequest(context, getTempFolderPathName(context));
        }

        internal static void processRequest(HttpContext context, string tempFolder)
        {
            #region Upload button image

            // A non-empty value selects the image branch; the same value is both the localization
            // key and the fallback button text.
            string buttonValue = context.Request.QueryString["oboutfileupload_image"];
            if (!string.IsNullOrEmpty(buttonValue))
            {
                Color buttonBackColor = System.Drawing.Color.White;
                string backColor = context.Request.QueryString["oboutfileupload_bgcolor"];
                if (backColor != null && backColor.Length > 0)
                {
                    uint color = uint.Parse(backColor, System.Globalization.NumberStyles.HexNumber);
                    buttonBackColor = System.Drawing.Color.FromArgb((int)color);
                    buttonBackColor = System.Drawing.Color.FromArgb(255, (int)buttonBackColor.R, (int)buttonBackColor.G, (int)buttonBackColor.B);
                }

                // The fore colour also defaults to white, and the same parse and opaque-alpha
                // steps as the back colour apply to it.
                Color buttonForeColor = System.Drawing.Color.White;
                string foreColor = context.Request.QueryString["oboutfileupload_forecolor"];
                if (foreColor != null && foreColor.Length > 0)
                {
                    uint color = uint.Parse(foreColor, System.Globalization.NumberStyles.HexNumber);
                    buttonForeColor = System.Drawing.Color.FromArgb((int)color);
                    buttonForeColor = System.Drawing.Color.FromArgb(255, (int)buttonForeColor.R, (int)buttonForeColor.G, (int)buttonForeColor.B);
                }

                string language = context.Request.QueryString["oboutfileupload_lang"];
                FileUploadLocalizationReader localizationReader = new FileUploadLocalizationReader(context, language);
                string text = localizationReader.GetString(typeof(FileUpload), buttonValue, buttonValue);

                // Embedded default images; each can be replaced below by an application-relative
                // path given in the query string and resolved with Server.MapPath.
                Stream imgBgLeft = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Obout.Ajax.UI.FileUpload.Images.ButtonLeft.gif");
                Stream imgBgRight = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Obout.Ajax.UI.FileUpload.Images.ButtonRight.gif");
                Stream imgBgCenter = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Obout.Ajax.UI.FileUpload.Images.ButtonCenter.gif");

                string imagePath; // to be used for imgBgLeft
                imagePath = context.Request.QueryString["oboutfileupload_left"];
                if (imagePath != null && imagePath.Length > 0)
                {
                    imgBgLeft = File.OpenRead(System.Web.HttpContext.Current.Server.MapPath(imagePath));
                }

                imagePath = context.Request.QueryString["oboutfileupload_right"];
                if (imagePath != null && imagePath.Length > 0)
                {
                    imgBgRight = File.OpenRead(System.Web.HttpContext.Current.Server.MapPath(imagePath));
                }

                imagePath = context.Request.QueryString["oboutfileupload_center"];
                if (imagePath != null && imagePath.Length > 0)
                {
                    imgBgCenter = File.OpenRead(System.Web.HttpContext.Current.Server.MapPath(imagePath));
                }

                // Combines the three image parts, the colours and the text into one image, which
                // is streamed as JPEG and then disposed.
                Image imageFile = FileUpload.ButtonImage(buttonBackColor, text, imgBgLeft, imgBgRight, imgBgCenter, buttonForeColor);
                context.Response.ContentType = "image/jpeg";
                imageFile.Save(context.Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);

                imageFile.Dispose();
                // Response.End stops the request here, so nothing from the upload branch runs for
                // an image request.
                context.Response.End();

                return;
            }
            #endregion

            // Upload branch; if neither query key is present, the handler writes nothing.
            string controlID = context.Request.QueryString["oboutfileupload_control"];
            if (!string.IsNullOrEmpty(controlID))
            {
                try
                {
                    // AJAX and drag-and-drop uploads describe the file in custom headers, with the
                    // raw body as the content; a missing X-File-Name leads to the multipart
                    // fallback below.
                    string fileType = context.Request.Headers["X-File-Type"];
                    string fileName = context.Request.Headers["X-File-Name"];
                    string fileGuid = context.Request.Headers["X-File-Guid"];

                    bool isNormalPost = false;
                    if (string.IsNullOrEmpty(fileName) && context.Request.Files.Count > 0)
                    {
                        fileName = context.Request.Files[0].FileName;
                        fileType = context.Request.Files[0].ContentType;
                        fileGuid = context.Request["X-File-Guid"];
                        isNormalPost = true;

                        // in normal POST, the content type is identified here, after the transfer was made
                        // and no other item exists in the headers - except the "Accept" hte url extension 
                        // so we will identify the content type on the server, from the file extension
                        try
                        {
                            string extension = Path.GetExtension(fileName).ToLower();
                            // Looks up the extension under HKEY_CLASSES_ROOT and takes its
                            // "Content Type" value; any failure is swallowed, which keeps the type
                            // the browser sent.
                            Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension);
                            if (reg != null && reg.GetValue("Content Type") != null)
                            {
                                fileType = reg.GetValue("Content Type").ToString();
                            }
                        }
                        catch { }
                    }

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // The identifier must be a bare file name so that files stay inside
                        // tempFolder; for example "a\b" yields "b" from GetFileName and is
                        // rejected.
                        if (Path.GetFileName(fileGuid) != fileGuid)
                        {
                            throw new ArgumentException("Invalid file identifier");
                        }
                        // All three stored files share the identifier as prefix and differ only by
                        // suffix: _content, _filename and _contype.
                        string outputFilePath = Path.Combine(tempFolder, fileGuid + "_oboutfileupload_content");
                        if (!isNormalPost)
                        {
                            // for DND, we receive the content as stream (from context.Request.InputStream) 
                            // so that no temp file was created by the server
                            context.Request.SaveAs(outputFilePath, false);
                        }
                        else
                        {
                            //for non-ajax, don't use context.Request.SaveAs(), because it will take a lot of time to write the file to disk, and it would even raise exceptions like '[HttpException (0x80004005): Request denied.]'
                            context.Request.Files[0].SaveAs(outputFilePath);
                        }

                        outputFilePath = Path.Combine(tempFolder, fileGuid + "_oboutfileupload_filename");
                        // The name and type files are written as plain text with no terminator, so
                        // a reader takes the whole file as the value.
                        StreamWriter writer = new StreamWriter(outputFilePath);
                        writer.Write(fileName);
                        writer.Close();

                        outputFilePath = Path.Combine(tempFolder, fileGuid + "_oboutfileupload_contype");
                        writer = new StreamWriter(outputFilePath);
                        writer.Write(fileType);
                        writer.Close();

                        // Everything up to and including the first "$" is dropped from the reply
                        // only; for example "ctl$abc" is answered as "abc", while the files on
                        // disk keep the full identifier.
                        int folderSep = fileGuid.IndexOf("$");
                        if (folderSep >= 0)
                        {
                            fileGuid = fileGuid.Substring(folderSep + 1);
                        }

                        context.Response.Write(fileGuid);
                    }
                    else
                    {
                        context.Response.Write("File not found");
                    }
                }
                catch (Exception eThrown)
                {
                    // Escapes the message for a quoted script string. Newlines become spaces,
                    // backslashes are doubled before "\n" is inserted for carriage returns so the
                    // inserted backslash is not doubled again, and quotes are escaped.
                    context.Response.Write(eThrown.Message.Replace("\n", " ").Replace("\\", "\\\\").Replace("\r", "\\n").Replace("\"", "\\\""));
                }

                // Ends the response after both the success reply and the error text, so the client
                // reads only that one line.
                context.Response.End();
            }
        }

        /***
         * Returns the folder path for storing temporary files
         ***/
        private string getTempFolderPathName(HttpContext context)
        {
            string rez;

            string key = context.Request.QueryString["oboutfileupload_tempfolderpath"];
            string tempFolder = "";
            if (!string.IsNullOrEmpty(key))
            {
                // The folder travels MachineKey-protected with a purpose string. A tampered or
                // foreign value throws, and because this method is called outside processRequest's
                // try block, the exception propagates.
                tempFolder = Encoding.UTF8.GetString(System.Web.Security.MachineKey.Unprotect(Convert.FromBase64String(key), "oboutfileupload_tempfolderpath"));
            }
            else
            {
                try
                {
                    tempFolder = System.IO.Path.GetTempPath(); // on win ntft, should be: %USERPROFILE%\Local Settings\Temp
                }
                catch
                {
                    tempFolder = ""; // fail-safe
                }
            }

             // Used when GetTempPath threw, or when the query value decoded to an empty string.
             if (tempFolder.Length == 0)
             {
                 tempFolder = Environment.GetEnvironmentVariable("temp", EnvironmentVariableTarget.Machine); // on some machines, GetTempPath fails, so we are trying with the machine temp folder
             }

             rez = tempFolder;

            return rez;
        }

        /// <summary>
        /// The handler has no instance fields, so ASP.NET may reuse one instance for many requests.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Summary description for FileUploadLocalizationReader
    /// </summary>
    public class FileUploadLocalizationReader : LocalizationReader
    {
        /// <summary>
        /// Both constructors only forward to LocalizationReader, one taking a page and the other a
        /// context plus a language code from the query string.
        /// </summary>
        public FileUploadLocalizationReader(Page page)
            : base(page)
		{
		}

        public FileUploadLocalizationReader(HttpContext context, string language)
            : base(context, language)
        {
        }
    }
}
