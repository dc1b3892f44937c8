/*
 * Keeps the working orders whose price falls strictly between the two best prices given through
 * SetParameters, and puts the order nearest to Price first. Orders in a final state are dropped.
 * If either best price is null, nothing is kept. The result never sets the non-output-price flag.
 */
using QUAREVIA.Framework.Core.Utility;
using System.Collections.Generic;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
using QUAREVIA.Monitor.Model.Data;


namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    internal sealed class InsideMarketWorkingOrderFilter : CachingOrderFilter
    {
        #region Constructors

        public InsideMarketWorkingOrderFilter(IOrdPosTrkUtility ordPosTrkUtility, IPriceComparator priceComparator)
        {
            _ordPosTrkUtility = ordPosTrkUtility.EnsureArgumentNotNull("ordPosTrkUtility");
            _priceComparator = priceComparator.EnsureArgumentNotNull("priceComparator");
        }
        #endregion

        #region Overrides of CachingOrderFilter

        /// <summary>
        /// Filters collection of orders.
        /// </summary>
        /// <returns>
        /// Returns <see cref="OrderFilteringResult"/> object.
        /// </returns>
        protected override OrderFilteringResult FilterOrders()
        {
			var filteredOrders = new List<IOrderState>();
            
            // Both best prices serve as bounds. If either one is missing, the list stays empty and
            // an empty result is returned.
            if(BestBidPrice != null && BestAskPrice != null)
            {
                foreach(var order in Orders)
                {
                    // Orders in a final state are not working orders, so they are never counted.
                    if (_ordPosTrkUtility.IsFinalState(order))
                    {
                        continue;
                    }

                    // The order's price comes from OrdersUtility.GetOrderPrice, which is given
                    // both best prices.
                    var orderPrice = OrdersUtility.GetOrderPrice(order, BestBidPrice, BestAskPrice);

                    // An order at or past BestAskPrice on the ladder (result >= 0) is excluded,
                    // and so is one at or past BestBidPrice (result <= 0). For example, with
                    // bounds of 10 and 12, only an order priced at 11 passes; orders at 10 and at
                    // 12 are both excluded.
                    if(_priceComparator.CompareOnLadder(orderPrice, BestAskPrice.Value) >= 0)
                    {
                        continue;
                    }

                    if(_priceComparator.CompareOnLadder(orderPrice, BestBidPrice.Value) <= 0)
                    {
                        continue;
                    }

                    filteredOrders.Add(order);
                }
            }
                      
            if (filteredOrders.Count > 0)
            {
				// Moving the nearest order to index 0 lets InsideMarketWorkingOrderCalculator take
				// its icon from it. Remove followed by Insert keeps the other orders in their
				// original order.
				var newestOrder = OrdersUtility.GetNearestOrder(filteredOrders, Price, BestBidPrice, BestAskPrice);
                if(newestOrder != null)
                {
                    filteredOrders.Remove(newestOrder);
                    filteredOrders.Insert(0, newestOrder);
                }
            }

            // The flag is always false here, so callers treat every kept order as being at an
            // output price.
            return new OrderFilteringResult(filteredOrders, false);
        }

        #endregion

        #region Private fields

        private readonly IOrdPosTrkUtility _ordPosTrkUtility;
        private readonly IPriceComparator _priceComparator;

        #endregion
    }
}
