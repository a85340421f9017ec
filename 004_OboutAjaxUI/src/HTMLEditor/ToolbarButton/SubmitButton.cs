/*
 * A toolbar command button that issues the "submit" command, shows in design, HTML text and
 * preview modes alike, and renders floated to the far side of the toolbar. Its style is a nested
 * Style subclass built over the control's ViewState. After the standard style attributes are
 * written, that subclass replaces any float with one chosen from the current thread's UI culture,
 * so the button moves to the opposite side in right-to-left cultures.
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
    /// Represents a Submit for forms button on the Toolbar.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.SubmitButton", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class SubmitButton : CommandButton
    {
        /// <summary>
        /// Gets the name of the command that will be executed.
        /// </summary>
        public sealed override string CommandName
        {
            get
            {
                // The getter always returns "submit". A value given to the setter is passed to
                // base.CommandName, but it is never read back through this property.
                return "submit";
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
                // The text comes from _rm.GetString called with the runtime type, "Text" and
                // "Submit", so a subclass is looked up under its own type. Any base.Text assigned
                // through the setter is not read here.
                return _rm.GetString(this.GetType(), "Text", "Submit");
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
				return "Submit";
			}
		}

        protected override Style CreateControlStyle()
        {
            // The style is built over ViewState, so style values set on the control are kept in
            // the same state bag as the control's other state and persist across postbacks.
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

                // Remove runs first so that a float written by the base call is replaced rather
                // than kept. The UI culture is read at render time: a right-to-left culture such
                // as ar-SA yields "left", and en-US yields "right".
                attributes.Remove("float");
                attributes.Add("float", Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft ? "left" : "right");
            }
        }
        #endregion
    }
}
