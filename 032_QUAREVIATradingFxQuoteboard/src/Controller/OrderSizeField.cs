/*
 * Exposes a row's order size to the view and rebuilds its Data only when Refresh gets order size
 * data that is not Equal to the stored one; MarkUsed clears the new-data flag on the current Data
 * in place.
 */
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;

namespace QUAREVIA.Trading.FxQuoteboard.Controller
{
    internal sealed class OrderSizeField : IFxQuoteboardField<ControllerContract.OrderSizeData>
    {
        private ModelContract.OrderSizeData _orderSizeData;

        public OrderSizeField(ModelContract.OrderSizeData orderSizeData)
        {
            initialize(orderSizeData);
        }
        public ControllerContract.OrderSizeData Data { get; private set; }
        public void MarkUsed()
        {
            Data.IsNewData = false;
        }
        public void Refresh(ModelContract.OrderSizeData newOrderSizeData)
        {
            // Compared with Equals, not by reference as BuySellField does.
            if (!newOrderSizeData.Equals(_orderSizeData))
            {
                initialize(newOrderSizeData);
            }
        }
        private void initialize(ModelContract.OrderSizeData orderSizeData)
        {
            _orderSizeData = orderSizeData;
            Data = new ControllerContract.OrderSizeData(_orderSizeData.OrderSize, _orderSizeData.IsDefault);
        }
    }
}
