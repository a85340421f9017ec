/*
 * Enum of eight result types, numbered 1 to 8; because no member is 0, the default value is
 * unnamed.
 */
namespace Obout.Ajax.UI.Poll
{
    public enum PollResultType
    {
        FunnelChart3DWithPointGaps = 4,
        FunnelChartWithPointGaps = 6,
        HorizontalLines = 1,
        PieChart = 8,
        PieChart3D = 7,
        PyramidChart3DWithPointGaps = 3,
        PyramidChartWithPointGaps = 5,
        TextOnly = 2
    }
}
