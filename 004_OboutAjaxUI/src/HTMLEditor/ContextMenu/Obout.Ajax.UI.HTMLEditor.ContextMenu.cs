using System.Web.UI;
using Obout.Ajax.UI.HTMLEditor;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu
{
	/// <summary>
	/// Represents server-side object for Separator
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.SeparatorItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class SeparatorItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to
		/// </summary>
		public override string ElementTagName { get { return "*"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return ""; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return ""; } }
	}

	/// <summary>
	/// Class MakeEditableSeparatorItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.MakeEditableSeparatorItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class MakeEditableSeparatorItem : SeparatorItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public override string ElementTagName { get { return "#contenteditable#"; } }
	}

	/// <summary>
	/// Class PasteItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.PasteItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class PasteItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "body"; } }
		
		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "[51]"; } }
		
		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Paste"; } }
	}

	/// <summary>
	/// Class PasteTextItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.PasteTextItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class PasteTextItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "body"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "[52]"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Paste plain text"; } }
	}

	/// <summary>
	/// Class PasteWordItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.PasteWordItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class PasteWordItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "body"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "[53]"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Paste from MS Word"; } }
	}

	/// <summary>
	/// Class RemoveAnchorItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveAnchorItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class RemoveAnchorItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "a"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveAnchor.gif,image/gif %>"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Remove anchor"; } }
	}

	/// <summary>
	/// Class RemoveColumnItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveColumnItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class RemoveColumnItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "td"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveColumn.gif,image/gif %>"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Remove column"; } }
	}

	/// <summary>
	/// Class RemoveDivItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveDivItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class RemoveDivItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "div"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveDiv.gif,image/gif %>"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Remove div"; } }
	}

	/// <summary>
	/// Class RemoveDivWithoutContentItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveDivWithoutContentItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class RemoveDivWithoutContentItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "div"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveDivNoDelete.gif,image/gif %>"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Remove div (without content)"; } }
	}

	/// <summary>
	/// Class RemoveFlashItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveFlashItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class RemoveFlashItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "object,embed"; } }

		/// <summary>
		/// Gets a comma-separated string with the name of attribute from which need take a value what matching with <see cref="DesignModeItem.ElementTagName"/> value.
		/// </summary>
		public sealed override string ElementAttributeName { get { return "classid,type"; } }

		/// <summary>
		/// Gets a comma-separated substring what will be searching in comma-separated string <see cref="ElementAttributeName"/>.
		/// </summary>
		public sealed override string ElementAttributeValue { get { return "clsid:D27CDB6E-AE6D-11cf-96B8-444553540000,application/x-shockwave-flash"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveFlash.gif,image/gif %>"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Remove flash"; } }
	}

	/// <summary>
	/// Class RemoveImageItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveImageItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class RemoveImageItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "img"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveImage.gif,image/gif %>"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Remove image"; } }
	}

	/// <summary>
	/// Class RemoveLinkItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveLinkItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class RemoveLinkItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "a"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "[58]"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Remove link"; } }
	}

	/// <summary>
	/// Class RemoveMediaItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveMediaItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class RemoveMediaItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "object,embed"; } }

		/// <summary>
		/// Gets a comma-separated string with the name of attribute from which need take a value what matching with <see cref="DesignModeItem.ElementTagName"/> value.
		/// </summary>
		public sealed override string ElementAttributeName { get { return "classid,type"; } }

		/// <summary>
		/// Gets a comma-separated substring what will be searching in comma-separated string <see cref="ElementAttributeName"/>.
		/// </summary>
		public sealed override string ElementAttributeValue { get { return "clsid:22d6f312-b0f6-11d0-94ab-0080c74c7e95,application/x-mplayer2"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveMedia.gif,image/gif %>"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Remove media"; } }
	}

	/// <summary>
	/// Class RemoveRowItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveRowItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class RemoveRowItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "tr"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveRow.gif,image/gif %>"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Remove row"; } }
	}

	/// <summary>
	/// Class RemoveTableItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveTableItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class RemoveTableItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public sealed override string ElementTagName { get { return "table"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveTable.gif,image/gif %>"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Remove table"; } }
	}

	/// <summary>
	/// Class SelectAllItem to be used in the <see cref="PopupMenu"/> Items collection.
	/// </summary>
	[ParseChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.SelectAllItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class SelectAllItem : DesignModeItem
	{
		/// <summary>
		/// Gets a value that indicates a tag name what the item will apply to.
		/// </summary>
		public override string ElementTagName { get { return "body"; } }

		/// <summary>
		/// Gets a string with path to item image
		/// </summary>
		protected override string ImageSrc { get { return "[61]"; } }

		/// <summary>
		/// Gets a string what indicate a text of tooltip
		/// </summary>
		public override string DefaultToolTip { get { return "Select All"; } }
	}
}
