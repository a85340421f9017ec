namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    using System.Web.UI;

    /// <summary>
    /// Declaration for on-fly content creation.
    /// </summary>
    internal interface IContentOnFly
    {
        Control OnFly(Page page);
        Control OnFly(Page page, GalleryManager galleryManager);
    }
}
