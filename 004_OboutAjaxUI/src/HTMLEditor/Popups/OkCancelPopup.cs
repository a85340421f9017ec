/*
 * Dialog popups built on this never close on their own and always size themselves; subclasses
 * supply content through one hook, and the OK and Cancel buttons are registered for script.
 */
using System.Web.UI;
using System.Drawing.Design;
using Obout.Ajax.UI.HTMLEditor;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{ 
	[ParseChildren(true)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.OkCancelPopup", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	public abstract class OkCancelPopup : Popup
	{
		protected abstract void OkCancelFillContent();
        public OkCancelPopup()
		{
		}

		protected sealed override bool AutoClose
		{
			get
			{
				return false;
			}
		}

		public sealed override bool AutoDimensions
		{
			get
			{
				return true;
			}
			// The stored value is never read back, since the getter always returns true.
			set
			{
				base.AutoDimensions = value;
			}
		}
		protected sealed override void FillContent()
		{
			this.OkCancelFillContent();
		}

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
		{
			// A button is registered only when set.
			if (Ok != null)
				RegisteredHandlers.Add(new RegisteredField("OK", Ok));
			if (Cancel != null)
				RegisteredHandlers.Add(new RegisteredField("Cancel", Cancel));

            base.DescribeComponent(descriptor);
		}
	}
}
