/*
 * Enum of three modes; NotSet is 0, so an unassigned value reads as NotSet.
 */
namespace Obout.Ajax.UI.SmartImage
{
    public enum OptimizeMode
    {
        Fill = 1,
        Fit = 2,
        NotSet = 0
    }
}
