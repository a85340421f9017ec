namespace DrameTec.ImageZoom.Enums
{
	/// <summary>
	/// ImageZoomEntry controler position
	/// </summary>
	public enum ControlerPosition
	{
		/// <summary>
		/// Controler position above image
		/// </summary>
		Top,
		/// <summary>
		/// Controler position below image
		/// </summary>
		Bottom
	}
}
