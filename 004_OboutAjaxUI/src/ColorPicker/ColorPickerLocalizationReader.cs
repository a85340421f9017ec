/*
 * Concrete localization reader built from a page; its own namespace picks the resource folder and
 * configuration key.
 */
using System.Web.UI;

namespace Obout.Ajax.UI.ColorPicker
{
    public class ColorPickerLocalizationReader : LocalizationReader
    {
        public ColorPickerLocalizationReader(Page page) : base(page)
        {
        }
    }
}
