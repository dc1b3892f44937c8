/*
 * Heatmap comparison operators, byte-backed, taking values 0, 1 and 2 in order.
 */
namespace QUAREVIA.Market.Service.VisualParametersContract.Heatmap
{
    public enum HeatmapOperator : byte
    {
        GreaterThan,
        LessThan,
        EqualsTo,
    }
}
