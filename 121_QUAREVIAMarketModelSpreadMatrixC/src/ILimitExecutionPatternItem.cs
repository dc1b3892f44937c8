/*
 * Holds one leg's setting: its order type and whether it is working.
 */
namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public interface ILimitExecutionPatternItem
    {
        OrderType OrderType { get; set; }

        bool IsWorking { get; set; }
    }
}
