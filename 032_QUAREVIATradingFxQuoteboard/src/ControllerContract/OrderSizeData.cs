/*
 * Carries the order size cell's value, fixed at construction, with an IsNewData flag that only
 * this assembly can reset.
 */
namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract
{
    public sealed class OrderSizeData
    {
        public OrderSizeData(decimal orderSize, bool isNewData)
        {
            OrderSize = orderSize;
            IsNewData = isNewData;
        }

        public decimal OrderSize { get; private set; }

        public bool IsNewData { get; internal set; }
    }
}
