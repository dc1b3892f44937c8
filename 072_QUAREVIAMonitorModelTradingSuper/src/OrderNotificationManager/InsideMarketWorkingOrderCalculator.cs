/*
 * Turns an inside-market filtering result into cell data: the summed remaining size of every
 * filtered order, plus a scroll-to-order icon chosen from the type of the first order in the list.
 * An empty result yields default-constructed data with no size and no icon.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Model.Data;


namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    internal sealed class InsideMarketWorkingOrderCalculator : IOrderValueCalculator<InsideMarketWorkingOrderData>
    {
        #region Public methods

        /// <summary>
        /// Creates working order data that contains such information as size and order icon.
        /// </summary>
        /// <param name="orderFilteringResult">The order filtering result.</param>
        /// <returns>Method returns data that contains information about working orders
        /// used to show in cell.</returns>
        public InsideMarketWorkingOrderData Create(OrderFilteringResult orderFilteringResult)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(orderFilteringResult, "orderFilteringResult");

            // With no orders there is no first order to take an icon from, so default data is
            // returned before index 0 is read.
            if (orderFilteringResult.FilteredOrders.Count == 0)
            {
                return new InsideMarketWorkingOrderData();
            }

            // Sum order sizes.
            var workingOrdersSize = 0M;
            // Remaining sizes are added into a decimal total; for example, remaining sizes of 2
            // and 3 give 5.
            foreach(var order in orderFilteringResult.FilteredOrders)
            {
                workingOrdersSize = workingOrdersSize + order.RemainSize;
            }

            // The icon comes from FilteredOrders[0]. InsideMarketWorkingOrderFilter moves the
            // order nearest to the cell price to index 0, so the icon matches that order's type.
            return new InsideMarketWorkingOrderData(workingOrdersSize,
                _orderGraphics.GetScrollToOrderIcon(orderFilteringResult.FilteredOrders[0].Type));
        }

        #endregion

        #region Constructors

        public InsideMarketWorkingOrderCalculator(IOrderGraphics orderGraphics)
        {
            _orderGraphics = orderGraphics.EnsureArgumentNotNull("orderGraphics");
        }
        #endregion

        #region Private fields

        private readonly IOrderGraphics _orderGraphics;

        #endregion
    }
}
