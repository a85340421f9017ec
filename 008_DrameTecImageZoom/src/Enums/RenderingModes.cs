namespace DrameTec.ImageZoom.Enums
{
	/// <summary>
	/// Represents the modes that ImageZoomEntry control can use
	/// </summary>
	public enum RenderingModes
	{
		/// <summary>
		/// Default renderring mode. The bigger image could not be customized in size.
		/// </summary>
		Default,
		/// <summary>
		/// Each time the user will click if an enlarged image is not found for the clicked thumb
		/// it will be loaded from the HttpHandler and the serverside generic handler will do the resizing.
		/// </summary>
		HttpHandler
	}
}
