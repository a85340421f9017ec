/*
 * Describes a checkbox input for the input-properties popup. It fixes the input type to "checkbox"
 * and supplies a checkbox control in place of the base null. That makes the shared layout add a
 * "Checked" row and register a "checkbox" field for the client script. DefaultValue is not
 * overridden, so the client receives an empty defaultValue.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	/// <summary>
	/// CheckBox properties
	/// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.CheckBoxProperties", "Obout.Ajax.UI.HTMLEditor.Popups.InputProperties.js")]
	[ParseChildren(true)]
	public class CheckBoxProperties : InputProperties
	{
        /// <summary>
        /// Backing store for the lazily built checkbox, so the layout, prerender and descriptor
        /// steps all see one instance.
        /// </summary>
        private HtmlGenericControl _InputCheckbox;
        /// <summary>
        /// checkbox element
        /// </summary>
        protected override HtmlGenericControl InputCheckbox
        {
            get
            {
                // Built on first read only. Returning a non-null control is what turns on the
                // Checked row and the "checkbox" registration in InputProperties.
                if (_InputCheckbox == null)
                {
                    _InputCheckbox = new HtmlGenericControl("input");
                    // The type is set as a raw attribute because HtmlGenericControl has no typed
                    // property for it.
                    _InputCheckbox.Attributes.Add("type", "checkbox");
                }
                return _InputCheckbox;
            }
        }

		/// <summary>
		/// Title
		/// </summary>
		protected override string InputTitle
		{
			get
			{
                // The same string is passed as both GetField arguments. The result is rendered as
                // the popup's title row.
                return GetField("CheckBox", "CheckBox");
			}
		}

		/// <summary>
		/// Type of input
		/// </summary>
		[DefaultValue("checkbox")]
		public override string InputType
		{
			// Sent to the client as inputType by the inherited DescribeComponent.
			get { return "checkbox"; }
		}

	}
}
