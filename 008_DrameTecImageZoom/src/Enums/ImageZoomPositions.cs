namespace DrameTec.ImageZoom.Enums
{
	/// <summary>
	/// ImageZoom positions
	/// </summary>
	public enum ImageZoomPositions
	{
		/// <summary>
		/// ImageZoom will be displayed in the screen center
		/// </summary>
		SCREEN_CENTER = 0,

		/// <summary>
		/// ImageZoom will be displayed in the center of the popuped images (previews)
		/// </summary>
		IMAGE_CENTER = 1,

		/// <summary>
		/// ImageZoom will be displayed relative to the thumbnails
		/// </summary>
		RELATIVE = 2
	}
}
