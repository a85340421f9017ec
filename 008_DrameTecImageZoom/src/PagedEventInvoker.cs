using System;

namespace DrameTec.ImageZoom
{
	/// <summary>
	/// NavigationInvoker Enum
	/// </summary>
	public enum PagedEventInvoker
	{
		Next,
		Previous,
		First,
		Last,
		Pager
	};
}
