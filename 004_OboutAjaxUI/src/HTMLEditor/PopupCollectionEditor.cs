/*
 * Collection editor for popups that labels each entry by its runtime type name, with the popups
 * namespace prefix or the editor namespace prefix removed.
 */
using System;
namespace Obout.Ajax.UI.HTMLEditor {
	/// <summary>
	/// Summary description for PopupCollectionEditor.
	/// </summary>
	public class PopupCollectionEditor : AbstractClassCollectionEditor {
		protected override string GetDisplayText(object value) {
			return value.GetType().ToString().Replace("Obout.Ajax.UI.HTMLEditor.Popups.", String.Empty).Replace("Obout.Ajax.UI.HTMLEditor.", String.Empty);
		}

		public PopupCollectionEditor(Type type) : base(type) {
		}
	}
}
