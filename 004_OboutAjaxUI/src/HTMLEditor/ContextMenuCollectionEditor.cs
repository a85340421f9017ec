/*
 * Collection editor for context menu entries that labels each entry with its runtime type name,
 * with the context menu namespace prefix or the editor namespace prefix cut off.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor {
	/// <summary>
	/// Summary description for ContextMenuCollectionEditor.
	/// </summary>
	public class ContextMenuCollectionEditor : AbstractClassCollectionEditor {
		protected override string GetDisplayText(object value) {
			return value.GetType().ToString().Replace("Obout.Ajax.UI.HTMLEditor.ContextMenu.", String.Empty).Replace("Obout.Ajax.UI.HTMLEditor.", String.Empty);
		}

		public ContextMenuCollectionEditor(Type type) : base(type) {
		}
	}
}
