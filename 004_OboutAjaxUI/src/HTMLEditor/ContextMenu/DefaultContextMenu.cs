/*
 * Context menu whose predefined entries are a fixed list unless an ItemsTemplate name is set.
 * CreateChildControls copies that list into the toolbar's predefined buttons, so
 * RemovePredefinedItems and EditPredefinedItems must name types found here, or the page throws
 * outside design mode. The list order is the order in which the entries are copied.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu
{
    [RequiredScript(typeof(Toolbar))]
    [ToolboxItem(false)]
    public class DefaultContextMenu : ContextMenu
    {
        protected override Collection<DesignModeItem> PredefinedItems
        {
            get
            {
                // With a template name set, the collection that the ItemsTemplate setter resolved
                // is used instead of the fixed list.
                if (ItemsTemplate.Length > 0)
                {
                    return base.PredefinedItems;
                }
                // A new collection of new item instances is built on every read, so anything a
                // caller adds to the returned collection is lost; removals and edits act on the
                // copies made in CreateChildControls.
                return new Collection<DesignModeItem>()
                {
                    new MakeEditable(),
                    new EditOrderedListItem(),
                    new EditBulletedListItem(),

                    new EditRadioItem(),
                    new RemoveRadioItem(),

                    new EditCheckBoxItem(),
                    new RemoveCheckBoxItem(),

                    new EditResetItem(),
                    new RemoveResetItem(),

                    new EditSubmitItem(),
                    new RemoveSubmitItem(),

                    new EditButtonItem(),
                    new RemoveButtonItem(),

                    new EditHiddenItem(),
                    new RemoveHiddenItem(),

                    new EditPasswordItem(),
                    new RemovePasswordItem(),

                    new EditTextBoxItem(),
                    new RemoveTextBoxItem(),

                    new EditDivItem(),
                    new RemoveDivItem(),
                    new RemoveDivWithoutContentItem(),
                    
                    new EditMediaItem(),
                    new RemoveMediaItem(),

                    new EditFlashVideoItem(),
                    new EditFlashItem(),
                    new RemoveFlashItem(),

                    new EditImageItem(),
                    new RemoveImageItem(),

                    new EditAnchorItem(),
                    new RemoveAnchorItem(),

                    new EditLinkItem(),
                    new RemoveLinkItem(),

                    new InsertColumnBeforeItem(),
                    new InsertColumnAfterItem(),

                    new EditTableItem(),
                    new EditCellItem(),

                    new InsertRowAboveItem(),
                    new InsertRowBelowItem(),
                    new RemoveColumnItem(),
                    new RemoveRowItem(),

                    new RemoveTableItem(),

                    new EditFormItem(),
                    new RemoveFormItem(),
                    new RemoveFormWithoutContentItem(),

                    new CutItem(),
                    new CopyItem(),
                    new PasteItem(),
                    new PasteTextItem(),
                    new PasteWordItem(),
                    new SelectAllItem()
                };
            }
        }
    }
}
