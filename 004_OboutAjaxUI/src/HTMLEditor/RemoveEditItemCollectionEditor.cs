using System;
namespace Obout.Ajax.UI.HTMLEditor {
	/// <summary>
	/// Summary description for RemoveEditItemCollectionEditor.
	/// </summary>
	public class RemoveEditItemCollectionEditor : ItemCollectionEditor {
		public RemoveEditItemCollectionEditor(Type type) : base(type) {
		}
	}
}
