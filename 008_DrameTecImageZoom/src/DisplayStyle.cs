/*
 * Enumeration of two display layouts, a table view and a list view.
 */
namespace DrameTec.ImageZoom
{
	public enum DisplayStyle
	{
		TableView,
		ListView
	}
}
