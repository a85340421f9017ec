/*
 * A toolbar command button that issues the "cancel" command and stays visible in design, HTML text
 * and preview modes. Its style is a nested Style subclass held in ViewState. Once the base
 * attributes are filled, that subclass overwrites the float with the side opposite the reading
 * direction of the current UI culture: right for left-to-right text, left for right-to-left text.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents a button that cancels forms on the Toolbar.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.CancelButton", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class CancelButton : CommandButton
    {
        /// <summary>
        /// Gets the name of the command that will be executed.
        /// </summary>
        public sealed override string CommandName
        {
            get
            {
                // The getter always returns "cancel". The setter forwards to base.CommandName,
                // whose value this getter ignores.
                return "cancel";
            }
            set
            {
                base.CommandName = value;
            }
        }


        /// <summary>
        /// Gets/sets the text of button.
        /// </summary>
        public sealed override string Text
        {
            get
            {
                // The text is read from _rm.GetString with the runtime type, "Text" and "Cancel"
                // as arguments. Any base.Text given through the setter is not returned.
                return _rm.GetString(this.GetType(), "Text", "Cancel");
            }
            set
            {
                base.Text = value;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the current control is visible
        /// when editor is in Designe mode.
        /// </summary>
        public override bool InDesignMode
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the current control is visible
        /// when editor is in Html text mode.
        /// </summary>
        public override bool InHtmlTextMode
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the current control is visible
        /// when editor is in Preview mode.
        /// </summary>
        public override bool InPreviewMode
        {
            get
            {
                return true;
            }
        }

		public override string DefaultToolTip
		{
			get
			{
				return "Cancel";
			}
		}

        protected override Style CreateControlStyle()
        {
            // Keeping the style in ViewState means style properties set on the control persist
            // with its other state across postbacks.
            BottomToolbarStyle style = new BottomToolbarStyle(ViewState);
            return style;
        }

        #region Nested Type BottomToolbarStyle

        private sealed class BottomToolbarStyle : Style
        {
            public BottomToolbarStyle(StateBag state)
                : base(state)
            {
            }

            protected override void FillStyleAttributes(
                    CssStyleCollection attributes, IUrlResolutionService urlResolver)
            {

                base.FillStyleAttributes(attributes, urlResolver);

                // The base call may already have written a float, so removing it first leaves only
                // the culture-driven value. With a right-to-left UI culture such as he-IL the
                // result is "left"; with en-US it is "right".
                attributes.Remove("float");
                attributes.Add("float", Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft ? "left" : "right");
            }
        }
        #endregion
    }
}
