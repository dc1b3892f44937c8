using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Model.Data;


namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    /// <summary>
    /// Creates total order size data.
    /// </summary>
    public sealed class TotalWorkingOrderSizeCalculator : IOrderValueCalculator<decimal>
    {
        /// <summary>
        /// <para>Creates total working order size data.
        /// </para>
        /// </summary>
        /// <param name="orderFilteringResult">The order filtering result.</param>
        /// <returns>Outputs order size, and order side icons.</returns>
        public decimal Create(OrderFilteringResult orderFilteringResult)
        {
            // A null result is rejected here. An empty result gives a total of 0.
            QUAREVIAUtils.EnsureArgumentNotNull(orderFilteringResult, "orderFilteringResult");

            var totalWorkingOrdersSize = 0M;
            foreach (var order in orderFilteringResult.FilteredOrders)
            {
                // Remaining sizes are added up in decimal. For example, 1.5 and 2 give 3.5.
                totalWorkingOrdersSize = totalWorkingOrdersSize + order.RemainSize;
            }
            
            return totalWorkingOrdersSize;
        }
    }
}
