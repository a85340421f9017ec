using System;
using System.Web;

namespace DrameTec.FileUpload
{
    /// <summary>
    /// Serves the request the module has read (with the cut-out files removed) to ASP.NET again: the
    /// given bytes are the whole, preloaded entity body; everything else is the original worker request's.
    /// </summary>
    internal class FilteredHttpWorkerRequest : HttpWorkerRequest
    {
        private HttpWorkerRequest request;
        private byte[] body;

        public FilteredHttpWorkerRequest(HttpWorkerRequest request, byte[] body)
        {
            this.request = request;
            this.body = body;
        }

        // the entity body
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override int GetPreloadedEntityBody(byte[] buffer, int offset)
        {
            Array.Copy(body, 0, buffer, offset, body.Length);
            return body.Length;
        }
        public override int GetPreloadedEntityBodyLength() { return body.Length; }
        public override int GetTotalEntityBodyLength() { return body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
        public override int ReadEntityBody(byte[] buffer, int offset, int size) { return 0; }
        public override string GetKnownRequestHeader(int index)
        {
            return index == HeaderContentLength ? body.Length.ToString() : request.GetKnownRequestHeader(index);
        }

        // the rest of the request, as the original has it
        public override string GetUriPath() { return request.GetUriPath(); }
        public override string GetQueryString() { return request.GetQueryString(); }
        public override byte[] GetQueryStringRawBytes() { return request.GetQueryStringRawBytes(); }
        public override string GetRawUrl() { return request.GetRawUrl(); }
        public override string GetHttpVerbName() { return request.GetHttpVerbName(); }
        public override string GetHttpVersion() { return request.GetHttpVersion(); }
        public override string GetRemoteAddress() { return request.GetRemoteAddress(); }
        public override int GetRemotePort() { return request.GetRemotePort(); }
        public override string GetRemoteName() { return request.GetRemoteName(); }
        public override string GetLocalAddress() { return request.GetLocalAddress(); }
        public override int GetLocalPort() { return request.GetLocalPort(); }
        public override string GetServerName() { return request.GetServerName(); }
        public override string GetProtocol() { return request.GetProtocol(); }
        public override bool IsSecure() { return request.IsSecure(); }
        public override string GetServerVariable(string name) { return request.GetServerVariable(name); }
        public override string GetUnknownRequestHeader(string name) { return request.GetUnknownRequestHeader(name); }
        public override string[][] GetUnknownRequestHeaders() { return request.GetUnknownRequestHeaders(); }
        public override string GetAppPath() { return request.GetAppPath(); }
        public override string GetAppPathTranslated() { return request.GetAppPathTranslated(); }
        public override string GetFilePath() { return request.GetFilePath(); }
        public override string GetFilePathTranslated() { return request.GetFilePathTranslated(); }
        public override string GetPathInfo() { return request.GetPathInfo(); }
        public override string MapPath(string virtualPath) { return request.MapPath(virtualPath); }

        // the response goes to the original
        public override void SendStatus(int statusCode, string statusDescription) { request.SendStatus(statusCode, statusDescription); }
        public override void SendKnownResponseHeader(int index, string value) { request.SendKnownResponseHeader(index, value); }
        public override void SendUnknownResponseHeader(string name, string value) { request.SendUnknownResponseHeader(name, value); }
        public override void SendCalculatedContentLength(int contentLength) { request.SendCalculatedContentLength(contentLength); }
        public override void SendCalculatedContentLength(long contentLength) { request.SendCalculatedContentLength(contentLength); }
        public override void SendResponseFromMemory(byte[] data, int length) { request.SendResponseFromMemory(data, length); }
        public override void SendResponseFromFile(string filename, long offset, long length) { request.SendResponseFromFile(filename, offset, length); }
        public override void SendResponseFromFile(IntPtr handle, long offset, long length) { request.SendResponseFromFile(handle, offset, length); }
        public override bool HeadersSent() { return request.HeadersSent(); }
        public override void FlushResponse(bool finalFlush) { request.FlushResponse(finalFlush); }
        public override bool IsClientConnected() { return request.IsClientConnected(); }
        public override void CloseConnection() { request.CloseConnection(); }
        public override void EndOfRequest() { request.EndOfRequest(); }
    }
}
