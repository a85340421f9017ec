using System;
using System.IO;
using System.Web;

namespace DrameTec.FileUpload
{
    /// <summary>
    /// Answers the client's poll (GET ...?DrameTecFileUploadSessionId=KEY) with the key's progress record as a
    /// JSON object, or {"Lost":true} when the key is gone. "&amp;go=1" releases the module's wait (after a
    /// rejected file, a server error and at the end); "&amp;cancel=1" stops the upload.
    /// Registered in web.config as DrameTec.UploadProgressHandler.aspx; a page with a FileUploadProgress
    /// answers the same when polled with DrameTecFileUploadPolling=1.
    /// </summary>
    public class UploadProgressHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HandlePoll(context);
        }

        internal static void HandlePoll(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;
            string guid = request.QueryString[UploadProgressModule.sessionPropertyName];
            UploadProgressModule.Key key = null;
            if (!String.IsNullOrEmpty(guid) && guid.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
            {
                try
                {
                    key = UploadProgressModule.getKeyValue(guid);
                }
                catch (IOException)
                {
                    // the key's file is gone: the upload ended or the key expired
                }
            }
            if (key != null && (request.QueryString["go"] != null || request.QueryString["cancel"] != null))
            {
                if (request.QueryString["go"] != null)
                {
                    key.Blocker = "1";
                }
                if (request.QueryString["cancel"] != null)
                {
                    key.CurrentCanceled = true;
                }
                UploadProgressModule.setKeyValue(guid, key);
            }

            response.Clear();
            response.ContentType = "application/json";
            response.Cache.SetCacheability(HttpCacheability.NoCache);
            if (key == null)
            {
                response.Write("{\"Lost\":true}");
            }
            else
            {
                response.Write("{\"Lost\":false,\"TotalSize\":" + key.TotalSize + ",\"CurrentSize\":" + key.CurrentSize +
                    ",\"CurrentFileNumber\":" + key.CurrentFileNumber + ",\"CurrentFileName\":\"" + key.CurrentFileName +
                    "\",\"CurrentServerWork\":\"" + key.CurrentServerWork + "\",\"UploadedList\":\"" + key.UploadedList +
                    "\",\"CurrentFileHeader\":\"" + UploadProgressModule.Escape(key.CurrentFileHeader) +
                    "\",\"CurrentException\":\"" + UploadProgressModule.Escape(key.CurrentException) + "\"}");
            }
            response.End();
        }
    }
}
