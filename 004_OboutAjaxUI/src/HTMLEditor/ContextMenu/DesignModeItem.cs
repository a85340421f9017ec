/*
 * Abstract base for context-menu entries. DescribeComponent hands client script only the non-empty
 * values among the target element tag, an optional attribute name and value, and the image source,
 * plus a right-to-left flag when the UI culture needs it. Every entry is active only in Design
 * mode, and CssClass is pinned to an empty string.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.ObjectModel;

using System.Web;
using System.Globalization;
using System.Threading;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu
{
    [RequiredScript(typeof(Obout.Ajax.UI.HTMLEditor.ToolbarButton.BoxButton))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.DesignModeItem",
                          "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
    [PersistChildren(false)]
    [ParseChildren(true)]
    [ToolboxItem(false)]
    public abstract class DesignModeItem : Obout.Ajax.UI.HTMLEditor.ToolbarButton.BoxButton
    {
        #region Fields & consts

        /// <summary>
        /// Gets tag name of the element on which to execute this command
        /// </summary>
        [DefaultValue("")]
        public abstract string ElementTagName { get; }
        /// <summary>
        /// Each concrete item supplies this value; it is passed to the client as imageSrc only when
        /// non-empty, a WebResource expression as the resource's URL.
        /// </summary>
        protected abstract string ImageSrc { get; }
        #endregion

        #region Constructor

        public DesignModeItem()
        {
            // The CssClass override returns an empty string, so this always writes an empty class
            // into the base property.
            base.CssClass = CssClass;
        }

        #endregion Constructor

        #region CommandButton specific props

        public sealed override Collection<ActiveModeType> ActiveModes
        {
            // Every read returns a new collection holding only Design, so changes a caller makes
            // to it are lost; being sealed, no item can widen the modes.
            get { return new Collection<ActiveModeType>() { ActiveModeType.Design }; }
        }
        protected override bool DoooSerializeActiveModesIds()
        {
            // Serializes the ids only when ActiveModesIds differs from "0".
            return this.ActiveModesIds != "0";
        }

        public override string DefaultToolTip
        {
            get { return ""; }
        }

        /// <summary>
        /// ContextMenu items can't have css classes, so this Property will always return en empty string
        /// </summary>
        [DefaultValue("")]
        public override string CssClass
        {
            get { return ""; }
        }

        [DefaultValue("")]
        public virtual string ElementAttributeName
        {
            // An empty value keeps attributeName out of the client description; subclasses
            // override this to send one.
            get { return ""; }
        }

        [DefaultValue("")]
        public virtual string ElementAttributeValue
        {
            // As with the attribute name, an empty value is simply left out of the client
            // description.
            get { return ""; }
        }
        #endregion

        #region DesignMode

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            // Each optional value is added only when non-empty, so the client sees a missing
            // property rather than an empty string.
            if (ElementTagName.Length > 0)
            {
                descriptor.AddProperty("tagName", ElementTagName);
            }
            if (ElementAttributeName.Length > 0)
            {
                descriptor.AddProperty("attributeName", ElementAttributeName);
            }
            if (ElementAttributeValue.Length > 0)
            {
                descriptor.AddProperty("attributeValue", ElementAttributeValue);
            }
            if (ImageSrc.Length > 0)
            {
                descriptor.AddProperty("imageSrc", ResolveImageSrc(ImageSrc));
            }
            // Read from the current thread's UI culture on every call; nothing is sent for
            // left-to-right cultures.
            if (Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                descriptor.AddProperty("isRightToLeft", true);
            }
            // The base runs after the item-specific properties, so both sets end up in the same
            // descriptor.
            base.DescribeComponent(descriptor);
        }

        #endregion

    }
}
