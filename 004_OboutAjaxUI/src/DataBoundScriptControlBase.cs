/*
 * Base of the data-bound script controls: a BaseDataBoundControl with the same client plumbing as
 * ScriptControlBase (ScriptManager registration, descriptor from the attributes), post data and
 * callbacks handed to overridable methods.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI
{
    public abstract class DataBoundScriptControlBase : BaseDataBoundControl, IScriptControl, IPostBackDataHandler, ICallbackEventHandler
    {
        private readonly string _tagName;

        protected DataBoundScriptControlBase()
        {
        }

        /// <summary>
        /// Renders the control as the given tag, e.g. "div".
        /// </summary>
        protected DataBoundScriptControlBase(string tag)
        {
            _tagName = tag;
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return _tagName == null ? base.TagKey : HtmlTextWriterTag.Unknown; }
        }

        protected override string TagName
        {
            get { return _tagName ?? base.TagName; }
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            if (!DesignMode)
            {
                EnsureID(); // the client component finds its element by ClientID
                ScriptObjectBuilder.GetScriptManager(this).RegisterScriptControl(this);
                ScriptObjectBuilder.RegisterCssResources(this);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (!DesignMode)
                ScriptObjectBuilder.GetScriptManager(this).RegisterScriptDescriptors(this);
        }

        /// <summary>
        /// Adds the [ExtenderControlProperty] / [ExtenderControlEvent] properties to the client descriptor.
        /// </summary>
        protected virtual void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            ScriptObjectBuilder.DescribeComponent(this, descriptor);
        }

        protected virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            return false;
        }

        protected virtual void RaisePostDataChangedEvent()
        {
        }

        protected virtual void RaiseCallbackEvent(string eventArgument)
        {
        }

        protected virtual string GetCallbackResult()
        {
            return null;
        }

        IEnumerable<ScriptDescriptor> IScriptControl.GetScriptDescriptors()
        {
            return ScriptObjectBuilder.GetScriptDescriptors(this, DescribeComponent);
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
            RaiseCallbackEvent(eventArgument);
        }

        string ICallbackEventHandler.GetCallbackResult()
        {
            return GetCallbackResult();
        }
    }
}
