/*
 * Server side of a script callback channel. The control reads a callback's event name and values
 * from the request body, collects client script in an ordered list of ScriptResponse buffers, and
 * writes them back as one pbres XML reply. Slot 0 holds before-load script and the response
 * object, slot 1 holds on-load script, and later slots come from GetNewScriptResponse. On a normal
 * page render it instead emits the script tags and ob_post constructor that set up the client.
 * With endResponse, WriteResponse ends the request, and after that further writes only clear
 * output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Reflection;

namespace DrameTec
{
    internal class Callback : System.Web.UI.Control
    {
        private string _event;
        private Hashtable _values;
        /// <summary>
        /// Set once WriteResponse ends the request; from then on WriteResponse only clears the
        /// output.
        /// </summary>
        private bool _responseEnded = false;
        internal bool ResponseEnded { get { return _responseEnded; } }

        /// <summary>
        /// Set by ParseRequest before Event or Values return, so after a successful parse the
        /// request body is not read again.
        /// </summary>
        private bool _requestParsed;
        /// <summary>
        /// Set after the XML reply is written, so Render does not clear and write the callback
        /// reply a second time.
        /// </summary>
        private bool _responseWritten;

        /// <summary>
        /// Ordered buffers rendered in sequence into the reply: slot 0 is before-load script, slot
        /// 1 is on-load script, and later slots come from GetNewScriptResponse.
        /// </summary>
        System.Collections.ArrayList scriptResponseList = new System.Collections.ArrayList();

        private alriLia _Page;

        public Callback(alriLia ContainerPage)
        {
            scriptResponseList.Add(new ScriptResponse(false));    // list of ScriptRespons for beforeLoad on client
            // Second slot holds on-load script, written by WriteScriptOnLoad and emitted on full
            // page renders by RenderOnLoadScript.
            scriptResponseList.Add(new ScriptResponse(false));
            _Page = ContainerPage;
        }

        private void ParseRequest()
        {
            try
            {
                if (ContainerPage.IsFormPost) // we have an UpdatePanel call on full page post
                {
                    // A full post has no callback body to parse, so the event is fixed and the
                    // values are empty rather than null.
                    _requestParsed = true;
                    _event = "UpdatePanelOnPostback";
                    _values = new Hashtable();
                    return;
                }

                // Otherwise the request body is the callback payload, and CallbackData parses its
                // event name and values from it.
                CallbackData data = new CallbackData(ContainerPage.Request.InputStream);

                _requestParsed = true;
                _event = data.Event;
                _values = data.Values;
            }
            catch (Exception e)
            {
                // Any parse failure goes to the client through ThrowException, which replaces all
                // queued script and ends the response.
                ThrowException(e.GetType().Name, e.Message);
            }
        }

        private System.Type[] _numericTypes = new System.Type[]
    {
        typeof(Byte), typeof(SByte), typeof(Decimal), typeof(Double),
        typeof(Single), typeof(int), typeof(UInt32), typeof(Int64),
        typeof(UInt64), typeof(Int16), typeof(UInt16)
    };

        public void WriteScriptOnBeforeLoad(string str)
        {
            WriteScriptOnBeforeLoad(str, false);
        }

        /// <summary>
        /// WriteResponse passes start true for cookie script; the public overload always passes
        /// false.
        /// </summary>
        private void WriteScriptOnBeforeLoad(string str, bool start)
        {
            ((ScriptResponse)scriptResponseList[0]).WriteScript(str, start);
        }

        internal void WriteScriptOnLoad(string str)
        {
            WriteScriptOnLoad(str, false, false);
        }

        internal void WriteScriptOnLoad(string str, bool userExplicit)
        {
            WriteScriptOnLoad(str, userExplicit, false);
        }

        private void WriteScriptOnLoad(string str, bool userExplicit, bool start)
        {
            ((ScriptResponse)scriptResponseList[1]).WriteScript(str, start);
            // The flag is only set here and never cleared, so one explicit write marks the whole
            // on-load response.
            if (userExplicit) ((ScriptResponse)scriptResponseList[1]).UserExplicit = true;
        }

        /// <summary>
        /// A buffer with keepLast true goes at the end; one with keepLast false goes before the
        /// trailing run of keepLast buffers, but never ahead of slots 0 and 1. Example: with slot 2
        /// (KeepLast false) and slot 3 (KeepLast true), a keepLast false buffer is inserted at
        /// index 3 and the old slot 3 moves to 4.
        /// </summary>
        public ScriptResponse GetNewScriptResponse(bool keepLast)
        {
            ScriptResponse sr = new ScriptResponse(keepLast);
            int i = scriptResponseList.Count - 1;
            if (!keepLast)
                while (i > 1 && ((ScriptResponse)scriptResponseList[i]).KeepLast)
                    i--;
            // On an empty list i is -1, which also takes the Add branch; ThrowException relies on
            // this.
            if (i >= scriptResponseList.Count - 1)
                scriptResponseList.Add(sr);
            else
                scriptResponseList.Insert(i + 1, sr);
            return sr;
        }

        /// <summary>
        /// After clearing, slots 0 and 1 no longer exist, so buffers must be added before any
        /// method that indexes them is called.
        /// </summary>
        internal void ClearScriptResponses()
        {
            scriptResponseList.Clear();
        }

        public void Write(object obj)
        {
            ((ScriptResponse)scriptResponseList[0]).WriteResponse(obj);
        }

        public void ThrowException(string type, string message)
        {
            string[] exception_response = { type, message };

            // Clearing drops every queued buffer so only the error is sent; the single new buffer
            // then serves as slot 0 for both Write and WriteScriptOnBeforeLoad, whose script reads
            // the type and message from response.content.
            scriptResponseList.Clear();
            GetNewScriptResponse(false);
            Write(exception_response);
            WriteScriptOnBeforeLoad("ob_post_ThrowException(response.content[0], response.content[1])");
            // Ends the request, so nothing queued after this call is sent.
            WriteResponse(true);
        }

        [Browsable(false)]
        public string Event
        {
            get
            {
                // Outside a callback there is no payload, so Event and Values return null instead
                // of parsing.
                if (!ContainerPage.IsCallback)
                    return null;

                if (!_requestParsed)
                    ParseRequest();

                return _event;
            }
        }

        [Browsable(false)]
        public Hashtable Values
        {
            get
            {
                if (!ContainerPage.IsCallback)
                    return null;

                // Parsing is shared with Event, and whichever property is read first triggers it.
                if (!_requestParsed)
                    ParseRequest();

                return _values;
            }
        }

        private alriLia ContainerPage
        {
            get { return _Page; }
        }


        /// <summary>
        /// Walks the control tree depth first and, for each child, registers the child's UniqueID,
        /// ID and ClientID and those of its parent; a control with no children registers nothing
        /// for itself here.
        /// </summary>
        private void RegisterForEventValidation(Control ctrl)
        {
            Control child;

            foreach (System.Web.UI.Control control in ctrl.Controls)
            {
                child = control;
                RegisterForEventValidation(child);
                Page.ClientScript.RegisterForEventValidation(child.UniqueID);
                Page.ClientScript.RegisterForEventValidation(child.ID);
                Page.ClientScript.RegisterForEventValidation(child.ClientID);
                Page.ClientScript.RegisterForEventValidation(ctrl.UniqueID);
                Page.ClientScript.RegisterForEventValidation(ctrl.ID);
                Page.ClientScript.RegisterForEventValidation(ctrl.ClientID);
            }
        }


        protected override void Render(HtmlTextWriter output)
        {
            RegisterForEventValidation(this);

            if (ContainerPage.IsCallback)
            {
                // Skipped when WriteResponse already sent the reply, so a callback that ended
                // early is not cleared and written twice.
                if (!_responseWritten)
                {
                    ContainerPage.Response.Clear();
                    WriteResponse(false);
                }
            }
            else
            {
                // Marks the page as having its client script, which is emitted only in this
                // branch.
                _Page.IsScriptRegistered = true;
                StringBuilder clientScriptResult = new StringBuilder();
                clientScriptResult.Append("\n<!--       DrameTec alriLia component version " + ContainerPage.ComponentVersion + "        http://www.vendor.example          -->\n");
                // The first script loads from the page's own URL with getScript set to the
                // component version; the second is the embedded DrameTec.Script.js resource.
                clientScriptResult.Append("<script type='text/javascript' language='JavaScript' src='" + ContainerPage.ServerFileNameNoParams + "?getScript=" + ContainerPage.ComponentVersion + "'></script>");
                string src = ContainerPage.ClientScript.GetWebResourceUrl(this.GetType(), "DrameTec.Script.js");
                clientScriptResult.Append("<script type='text/javascript' language='JavaScript' src='" + src + "'></script>");
                clientScriptResult.Append("<script type='text/javascript' language='JavaScript'>//<![CDATA[\r\n");
                // The regex strips a getScript query parameter from the server file name, e.g.
                // page.aspx?a=1&getScript=5 becomes page.aspx?a=1; the flags are written as
                // JavaScript true or false and the timeout as a number.
                clientScriptResult.Append("var ob_post=new ob_post_Constructor(\"" + System.Text.RegularExpressions.Regex.Replace(ContainerPage.ServerFileName, "(\\?|&)getScript=[^&$]*", "") + "\","
                    + ((ContainerPage.ShowErrorsAtClient) ? "true" : "false") + ","
                    + ((ContainerPage.ThrowExceptionsAtClient) ? "true" : "false") + ","
                    + ContainerPage.RequestTimeoutMilliseconds + ","
                    + ((ContainerPage.AllowCSRFCheck) ? "true" : "false") + ");");
                 
                
                    clientScriptResult.Append("\r\n//]]>\r\n</script>");
                clientScriptResult.Append("\n<!--       DrameTec alriLia component version " + ContainerPage.ComponentVersion + "        http://www.vendor.example          -->\n");
                output.Write(clientScriptResult.ToString());
            }
        }

        internal void RenderOnLoadScript(HtmlTextWriter output)
        {
            StringBuilder clientScriptResult = new StringBuilder();
            // The on-load script is wrapped in a function that is called at once, so its var
            // declarations stay local to it.
            clientScriptResult.Append("<script language=\"JavaScript\">\r\n//<![CDATA[\r\n" +
                "var fct=function(){" + (((ScriptResponse)scriptResponseList[1]).ResponseScript) + "};fct();\r\n//]]>\r\n</script>");

            // Checked after the markup is built, so that markup is dropped during callbacks or
            // when there is no on-load script.
            if (ContainerPage.IsCallback || ((ScriptResponse)scriptResponseList[1]).ResponseScript == null) return;

            output.Write(clientScriptResult.ToString());
        }






        /// <summary>
        /// Uses reflection: each public method of the page type that carries JSVisible becomes a
        /// JavaScript function forwarding its name, its parameter names and its arguments to
        /// ob_post_sp. Example: Save(int id, string name) yields function Save(){return
        /// ob_post_sp("Save",["id","name"],arguments);};
        /// </summary>
        internal string readScriptFromResource()
        {
            string methods = "";




            MethodInfo[] methodList = ContainerPage.GetType().GetMethods();
            for (int i = 0; i < methodList.Length; i++)
            {

                // With inherit false the attribute must be declared on the method itself;
                // overloaded methods produce functions with the same name.
                JSVisible[] attr = (JSVisible[])methodList[i].GetCustomAttributes(typeof(JSVisible), false);
                if (attr.Length > 0)
                {
                    string method = "function " + methodList[i].Name + "()";
                    string parameters = "";
                    ParameterInfo[] parameterList = methodList[i].GetParameters();
                    for (int j = 0; j < parameterList.Length; j++)
                        parameters = parameters + (parameters.Length == 0 ? "" : ",") + "\"" + parameterList[j].Name +
                            "\"";
                    method += "{return ob_post_sp(\"" + methodList[i].Name + "\",[" + parameters + "],arguments);}";
                    methods = methods + method + ";";
                }
            }
            return (methods);


        }


        public void WriteResponse(bool endResponse)
        {
            #region forms authentication ticket

            // Once the response has ended, a later call only tries to clear the output and writes
            // nothing.
            if (_responseEnded)
            {
                try
                {
                    ContainerPage.Response.Clear();
                }
                catch { }
            }
            else
            {
                if (ContainerPage.IsCallback)
                {
                    // With sliding expiration, each callback may renew the forms ticket as well.
                    if (FormsAuthentication.SlidingExpiration)
                    {
                        HttpCookie authCookie =
                            ContainerPage.Request.Cookies[FormsAuthentication.FormsCookieName];

                        FormsAuthenticationTicket ticket = null;

                        if (authCookie != null)
                        {
                            try
                            {
                                ticket = FormsAuthentication.Decrypt(authCookie.Value);
                            }
                            catch
                            {
                                // A cookie that cannot be decrypted is removed from the response
                                // cookies; ticket stays null, so no renewal follows.
                                ContainerPage.Response.Cookies.Remove(authCookie.Name);
                            }

                            if (ticket != null && !ticket.Expired)
                            {
                                FormsAuthenticationTicket newTicket = FormsAuthentication.RenewTicketIfOld(ticket);
                                // The cookie is rewritten only when renewal actually moved the
                                // expiration.
                                if (newTicket.Expiration != ticket.Expiration)
                                {
                                    string encTicket = FormsAuthentication.Encrypt(newTicket);
                                    // The cookie's lifetime matches the new ticket's lifetime
                                    // counted from now, e.g. a ticket issued for 30 minutes gives
                                    // a cookie expiring 30 minutes from now.
                                    authCookie.Expires = DateTime.Now.Add(newTicket.Expiration.Subtract(newTicket.IssueDate));
                                    authCookie.Value = encTicket;
                                    authCookie.Secure = FormsAuthentication.RequireSSL;

                                    ContainerPage.Response.Cookies.Remove(authCookie.Name);
                                    ContainerPage.Response.Cookies.Add(authCookie);
                                }
                            }
                        }
                    }
                }

                if (ContainerPage.IsCallback)
                {
                    // Cookies set on a callback reply are also mirrored into before-load script,
                    // written with start true; expiry is sent as seconds from now, or empty when
                    // Expires is DateTime.MinValue.
                    for (int i = 0; i < ContainerPage.Response.Cookies.Count; i++)
                    {
                        // Only double quotes are escaped, with a backslash, so the name and value
                        // fit inside quoted JavaScript strings.
                        WriteScriptOnBeforeLoad("ob_post_createCookie(\"" + ContainerPage.Response.Cookies[i].Name.Replace("\"", "\\\"") + "\", \"" + ContainerPage.Response.Cookies[i].Value.Replace("\"", "\\\"") + "\", \"" + (ContainerPage.Response.Cookies[i].Expires == DateTime.MinValue ? "" : (ContainerPage.Response.Cookies[i].Expires.Subtract(DateTime.Now)).TotalSeconds.ToString())
                          + "\")", true);
                    }
                }
                #endregion

                if (ContainerPage.IsCallback)
                {
                    try
                    {
                        ContainerPage.Response.Clear();
                    }
                    catch { }
                    try
                    {
                        ContainerPage.Response.ContentType = "text/xml";
                    }
                    catch { }
                    ContainerPage.Response.Write("<pbres>");
                    // Buffers render in list order inside one pbres element, and only slot 0 is
                    // rendered with false.
                    for (int i = 0; i < scriptResponseList.Count; i++)
                        ContainerPage.Response.Write(((ScriptResponse)scriptResponseList[i]).Render(i > 0));
                    ContainerPage.Response.Write("</pbres>");

                    // Tells Render the callback reply is already done.
                    _responseWritten = true;
                }
                else
                {
                    // Outside callbacks this control's own markup is rendered to a string and
                    // written straight to the response, with the on-load script appended only when
                    // ending.
                    StringWriter tempWriter = new StringWriter();
                    HtmlTextWriter tempOutput = new HtmlTextWriter(tempWriter);
                    RenderControl(tempOutput);
                    if (endResponse) RenderOnLoadScript(tempOutput);
                    tempOutput.Flush();

                    ContainerPage.Response.Write(tempWriter.ToString());
                    tempWriter.Close();
                    tempOutput.Close();
                }

                if (endResponse)
                {
                    try
                    {
                        // Set before ending, so any later WriteResponse call takes the clear-only
                        // branch.
                        _responseEnded = true;

                        HttpContext.Current.Response.Flush();   // should be enough ...
                        HttpContext.Current.Response.End();     // ... but just to be safe:
                    }
                    catch
                    {
                        //to prevent possible worker process restart:
                        //it is a much better approach than catching a ThreadAbortException in Application_Error() event
                        //Prevent the worker process bug in .NET that restarts it on Response.End() and Thread.Abort()
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                    }
                }
            }
        }
    }
}
