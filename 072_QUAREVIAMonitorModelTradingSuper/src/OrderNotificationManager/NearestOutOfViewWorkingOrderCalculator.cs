using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;


namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    /// <summary>
    /// Shows a count and a scroll icon for orders beyond the view. When no order lies beyond the
    /// view it defers to the base calculator.
    /// </summary>
    internal sealed class NearestOutOfViewWorkingOrderCalculator : IOrderValueCalculator<WorkingOrdersData>
    {
        #region Constructors

        public NearestOutOfViewWorkingOrderCalculator(IOrderGraphics orderGraphics, 
            IOrderValueCalculator<WorkingOrdersData> baseCalculator)
        {
            _orderGraphics = orderGraphics.EnsureArgumentNotNull("orderGraphics");
            _baseCalculator = baseCalculator.EnsureArgumentNotNull("baseCalculator");
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Creates working order data that contains such information as size and icon
        /// according to the passed orders. If there are no such orders the method returns
        /// <see cref="WorkingOrdersData.Empty"/>.
        /// </summary>
        /// <param name="orderFilteringResult">The order filtering result.</param>
        /// <returns>Method returns data that will be used to show in cells.</returns>
        public WorkingOrdersData Create(OrderFilteringResult orderFilteringResult)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(orderFilteringResult, "orderFilteringResult");

            // When every kept order sits exactly at the cell price, the normal working-order
            // display applies.
            if (!orderFilteringResult.AreThereOrdersWithNonOutputPrice)
            {
                return _baseCalculator.Create(orderFilteringResult);
            }

            var ordersQuantity = orderFilteringResult.FilteredOrders.Count;
            
            // The flag is only set when at least one order was kept, so the list should never be
            // empty here.
            QUAREVIAUtils.Verify(ordersQuantity >= 1, messageFormat: 
                "[OutOfViewWorkingOrdersCalculator.Create] Al least one nearest out-of-view order is expected.");
            
            var scrollActionIcon = _orderGraphics.GetScrollToOrderIcon(orderFilteringResult.FilteredOrders[0].Type);
            // Size is zero and only the quantity and the scroll icon are filled in. The final true
            // flag marks the data as out of view.
            return new WorkingOrdersData(0, ordersQuantity, null, scrollActionIcon, null, null, false, false, false,
                false, false, false, false, true);
        }

        #endregion

        #region Private fields

        private readonly IOrderGraphics _orderGraphics;
        private readonly IOrderValueCalculator<WorkingOrdersData> _baseCalculator;

        #endregion
    }
}
