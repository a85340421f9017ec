/*
 * Defines an internal ASP.NET health-monitoring request error event for upload failures. Both
 * constructors pass their arguments unchanged to WebRequestErrorEvent, and the Raise and
 * formatting overrides only call the base implementations, so the event behaves exactly like its
 * base type.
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
    internal class UploadRequestErrorEvent : WebRequestErrorEvent
    {
        public UploadRequestErrorEvent(String msg, Object eventSource, int eventCode, Exception e)
            : base(msg, eventSource, eventCode, e)
        {
        }

        public UploadRequestErrorEvent(String msg, Object eventSource, int eventCode, int detailedCode, Exception e)
            : base(msg, eventSource, eventCode, detailedCode, e)
        {
        }

        public override void Raise()
        {
            base.Raise();
        }

        public override void FormatCustomEventDetails(WebEventFormatter formatter)
        {
            base.FormatCustomEventDetails(formatter);
        }
    }
}
