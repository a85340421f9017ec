using System;

namespace DrameTec.ImageZoom
{
	/// <summary>
	/// Delegate for PageChanged event
	/// </summary>
	public delegate void PageDelegate(object sender, PageChangedEventArgs e);

}
