/*
 * Shows a colour picker extender inline inside a popup that does not close by itself and is not
 * attached to a button. The extender is set to render as a non-popup and is pointed at a hidden
 * input placed beside it. Its style file becomes the popup's extra CSS, and its first child
 * control is handed to the client script.
 */
using System;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Obout.Ajax.UI.ColorPicker;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[PersistChildren(false)]
	[ParseChildren(true)]
	[RequiredScript(typeof(ColorPickerExtender))]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.ColorPickerPopup", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	[System.ComponentModel.ToolboxItem(false)]
	public class ColorPickerPopup : Popup
	{
		private ColorPickerExtender _ToolkitColorPicker;

		protected sealed override bool AutoClose
		{
			get
			{
				return false;
			}
		}

		protected sealed override bool AttachedToButton
		{
			get
			{
				return false;
			}
		}

		protected override string DefaultTitle
		{
			get
			{
				return "Select color";
			}
		}


		/// <summary>
		/// The getter always reports true; a value given to the setter reaches the base, but this
		/// getter ignores it.
		/// </summary>
		public sealed override bool AutoDimensions
		{
			get
			{
				return true;
			}
			set
			{
				base.AutoDimensions = value;
			}
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ColorPickerExtender ColorPicker
		{
			get
			{
				if (_ToolkitColorPicker == null)
				{
					_ToolkitColorPicker = new ColorPickerExtender();
				}
				return _ToolkitColorPicker;
			}
		}

		private void preparePicker()
		{
			ColorPicker.AutoClose = false;
			ColorPicker.Curving = false;
			ColorPicker.ShowTop = false;
			ColorPicker.IsPopup = false;
			// Both IDs name the hidden input that FillContent adds next to the extender, so they
			// must match its ID.
			ColorPicker.TargetControlID = "dummy";
			ColorPicker.PopupButtonID = "dummy";
			ColorPicker.ID = "ColorPickerExtender";

		}

		protected sealed override void FillContent()
		{
			HtmlInputHidden h = new HtmlInputHidden();
			h.ID = "dummy";
			preparePicker();

			// preparePicker has already run, so the extender is configured before it joins Content
			// after the hidden input.
			Content.Add(h);
			Content.Add(ColorPicker);
		}



		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			Container.Style[HtmlTextWriterStyle.Padding] = "0px";
		}

		protected override void OnPreRender(EventArgs e)
		{
			AdditionalCss = ColorPicker.StyleFileUrl;
			base.OnPreRender(e);
		}

		



		protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor)
		{
			

			if (ColorPicker != null)
			{
				// Uses the extender's first child control, so at least one child must exist by
				// now; className carries the runtime type, which differs for subclasses.
				RegisteredFields.Add(new RegisteredField("ToolkitColorPicker", ColorPicker.Controls[0]));
			}


			descriptor.AddProperty("className", GetType().FullName);

			base.DescribeComponent(descriptor);
		}
	}
}
