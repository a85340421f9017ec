namespace DrameTec.ImageZoom.Enums
{
	/// <summary>
	/// ImageZoom animation effects
	/// </summary>
	public enum ImageZoomEffects
	{
		/// <summary>
		/// Fading effect
		/// </summary>
		Fading,
		/// <summary>
		/// Zooming effect
		/// </summary>
		Zooming
	}
}
