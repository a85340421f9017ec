namespace DrameTec.ImageZoom.Enums
{
	/// <summary>
	/// Enumeration for the big image size
	/// </summary>
	public enum BigImageSize
	{
		/// <summary>
		/// The image size should be the same as the entry size
		/// </summary>
		Default,
		/// <summary>
		/// The zoom image size can be customized
		/// </summary>
		Custom
	}
}
