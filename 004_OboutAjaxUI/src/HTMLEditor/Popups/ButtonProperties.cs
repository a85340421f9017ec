/*
 * Describes an HTML button for the input-properties popup. It fixes the input type to "button" and
 * the starting value to "Button", and fills the dialog title from GetField. The rows and client
 * wiring come from InputProperties.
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
	/// Button properties
	/// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.ButtonProperties", "Obout.Ajax.UI.HTMLEditor.Popups.InputProperties.js")]
	[ParseChildren(true)]
	public class ButtonProperties : InputProperties
	{
		/// <summary>
		/// Title
		/// </summary>
		protected override string InputTitle
		{
			get
			{
                // The same string is passed as both GetField arguments. OkCancelFillContent shows
                // the result in the title row.
                return GetField("Button", "Button");
			}
		}

		/// <summary>
		/// Type of input
		/// </summary>
		[DefaultValue("button")]
        public sealed override string InputType
		{
			// Sealed so further subclasses keep "button". DescribeComponent sends this value to
			// the client as inputType.
			get { return "button"; }
		}

		/// <summary>
		/// Default value
		/// </summary>
		protected override string DefaultValue
		{
			// Replaces the base empty string and is sent to the client as defaultValue.
			get { return "Button"; }
		}
	}
}
