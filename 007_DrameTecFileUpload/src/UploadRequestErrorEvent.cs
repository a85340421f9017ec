/*
 * Defines an internal ASP.NET health-monitoring event for upload failures. It derives from
 * WebBaseEvent, which both .NET and Mono's System.Web have (Mono's lacks WebRequestErrorEvent, and
 * a module that names it fails to load there). Mono does not implement raising web events, so Raise
 * does nothing there.
 */
using System;
using System.Web.Management;

namespace DrameTec.FileUpload
{
    /// <summary>
    /// The class represents an event that gets raised when there is an error
    /// in processing the request (web page or any other resource
    /// mapped to ASP.NET). Not for general use.
    /// </summary>
    internal class UploadRequestErrorEvent : WebBaseEvent
    {
        public UploadRequestErrorEvent(String msg, Object eventSource, int eventCode, Exception e)
            : base(msg, eventSource, eventCode)
        {
        }

        public UploadRequestErrorEvent(String msg, Object eventSource, int eventCode, int detailedCode, Exception e)
            : base(msg, eventSource, eventCode, detailedCode)
        {
        }

        public override void Raise()
        {
            try
            {
                base.Raise();
            }
            catch (NotImplementedException)
            {
            }
        }

        public override void FormatCustomEventDetails(WebEventFormatter formatter)
        {
            base.FormatCustomEventDetails(formatter);
        }
    }
}
