/*
 * Collects the CSS class names for the image zoom entry's container, rows and cells, its pager and
 * pager buttons, and the gallery's top and bottom frame pieces. Every member is static or const
 * and is read through the type, so the empty constructor is never needed to reach them.
 */
namespace DrameTec.ImageZoom
{
	internal class IzCssSettings
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public IzCssSettings()
		{
		}

		/// <summary>
		/// Unlike the const names, these static fields are not readonly, so code in the assembly
		/// can reassign them at run time.
		/// </summary>
		internal static string CssGalleryFooterItemContainer = "ob_izFIC";
		internal static string CssGalleryPagerTableRowCell = "ob_izPTRC"; //cell with gallery pager

		// image zoom entry
		internal const string CssImageZoomPagerRow = "ImageZoomPagerRow";
		/// <summary>
		/// Const values are copied into calling code when that code compiles.
		/// </summary>
		internal const string CssPageData = "pageData";
		internal const string CssFirst = "first";
		internal const string CssNext = "next";
		internal const string CssLast = "last";
		internal const string CssPrev = "prev";
		internal const string CssPageNumPanel = "pager";
		internal const string CssSelectedPager = "ob_IZPBS";
		internal const string CssUnselectedPager = "ob_IZPBN";

        internal static string CssGalleryBottumHolder = "gallery_btmholder";
        internal static string CssGalleryBottumLeft = "gallery_btmleft";
        internal static string CssGalleryBottum = "gallery_btm";
        internal static string CssGalleryBottumRight = "gallery_btmright";
        internal static string CssGalleryTopHolder = "gallery_topholder";
        internal static string CssGalleryTopLeft = "gallery_topleft";
        internal static string CssGalleryTop = "gallery_top";
        internal static string CssGalleryTopRight = "gallery_topright";
		internal static string CssImageZoomEntryContainer = "ImageZoomEntryContainer";
		internal static string CssImageZoomEntryRow = "ImageZoomEntryRow";
		internal static string CssImageZoomEntryCell = "ImageZoomEntryCell";
	}
}
