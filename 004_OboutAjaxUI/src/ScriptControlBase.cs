/*
 * Base of the script controls: a WebControl that registers itself with the page's ScriptManager,
 * describes itself to its client component from its attributes (ScriptObjectBuilder), keeps an
 * optional client-state hidden field, and routes client callbacks to its [ExtenderControlMethod]
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI
{
    public abstract class ScriptControlBase : WebControl, IScriptControl, IPostBackDataHandler, ICallbackEventHandler
    {
        private readonly bool _enableClientState;
        private bool _isRenderingScript;
        private string _callbackResult;

        protected ScriptControlBase(bool enableClientState, HtmlTextWriterTag tag)
            : base(tag)
        {
            _enableClientState = enableClientState;
        }

        /// <summary>
        /// True when there is no request (designers, constructors outside a page) or the site is in design mode.
        /// </summary>
        protected bool IsDesign
        {
            get { return HttpContext.Current == null || (Site != null && Site.DesignMode); }
        }

        /// <summary>
        /// True only while the client descriptor is being built (read by ShouldSerializeX methods).
        /// </summary>
        protected bool IsRenderingScript
        {
            get { return _isRenderingScript; }
        }

        /// <summary>
        /// The page's ScriptManager; throws when the page has none.
        /// </summary>
        protected ScriptManager ScriptManager
        {
            get { return ScriptObjectBuilder.GetScriptManager(this); }
        }

        /// <summary>
        /// Name and id of the client-state hidden field.
        /// </summary>
        protected string ClientStateFieldID
        {
            get { return ClientID + "_ClientState"; }
        }

        protected string LocalResolveUrl(string url)
        {
            return ScriptObjectBuilder.RemoveSessionId(ResolveUrl(url));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (IsDesign)
                return;
            EnsureID(); // the client component finds its element by ClientID
            ScriptManager.RegisterScriptControl(this);
            ScriptObjectBuilder.RegisterCssResources(this);
            if (_enableClientState)
                ScriptManager.RegisterHiddenField(this, ClientStateFieldID, SaveClientState());
            if (ScriptObjectBuilder.HasCallbackMethods(GetType()))
                Page.ClientScript.GetCallbackEventReference(this, "null", "null", "null");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (!IsDesign)
                ScriptManager.RegisterScriptDescriptors(this);
        }

        /// <summary>
        /// Adds to the client descriptor the [ExtenderControlProperty] / [ExtenderControlEvent] properties,
        /// the client-state field and the callback target.
        /// </summary>
        protected virtual void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            ScriptObjectBuilder.DescribeComponent(this, descriptor);
            if (_enableClientState)
                descriptor.AddElementProperty("clientStateField", ClientStateFieldID);
            if (ScriptObjectBuilder.HasCallbackMethods(GetType()))
                descriptor.AddProperty("callbackID", UniqueID);
        }

        /// <summary>
        /// Reads the client-state field, when the control keeps one.
        /// </summary>
        protected virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string state = postCollection[ClientStateFieldID];
            if (_enableClientState && state != null)
                LoadClientState(state);
            return false;
        }

        protected virtual void RaisePostDataChangedEvent()
        {
        }

        protected virtual void LoadClientState(string clientState)
        {
        }

        protected virtual string SaveClientState()
        {
            return null;
        }

        IEnumerable<ScriptDescriptor> IScriptControl.GetScriptDescriptors()
        {
            _isRenderingScript = true;
            try
            {
                return ScriptObjectBuilder.GetScriptDescriptors(this, DescribeComponent);
            }
            finally
            {
                _isRenderingScript = false;
            }
        }

        IEnumerable<ScriptReference> IScriptControl.GetScriptReferences()
        {
            return ScriptObjectBuilder.GetScriptReferences(GetType());
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            return LoadPostData(postDataKey, postCollection);
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            RaisePostDataChangedEvent();
        }

        void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
        {
            _callbackResult = ScriptObjectBuilder.InvokeCallback(this, eventArgument);
        }

        string ICallbackEventHandler.GetCallbackResult()
        {
            return _callbackResult;
        }
    }
}
