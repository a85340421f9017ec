/*
 * Names the four sides of a box, in the order top, right, bottom, left.
 */
namespace Obout.Ajax.UI
{
    public enum BoxSide
	{
		Top,
		Right,
		Bottom,
		Left
	}
}
