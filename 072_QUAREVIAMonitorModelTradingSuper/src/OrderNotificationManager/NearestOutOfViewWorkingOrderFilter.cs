/*
 * Selects the non-final orders that compare at or beyond Price on the split ladder for PriceType.
 * The result is flagged when any of them sits at a price other than Price itself. When it is
 * flagged, the order nearest to Price is moved first, so NearestOutOfViewWorkingOrderCalculator
 * takes its scroll icon from that order.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
using QUAREVIA.Monitor.Model.Data;


namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    internal class NearestOutOfViewWorkingOrderFilter : CachingOrderFilter
    {
        #region Constructors

        public NearestOutOfViewWorkingOrderFilter(IOrdPosTrkUtility ordPosTrkUtility, IPriceComparator priceComparator)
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
            // Set as soon as any kept order has a price different from Price; it stays false if
            // every kept order is exactly at Price.
            bool areThereOrderWithNonOutputPrice = false;

			var filteredOrders = new List<IOrderState>();
            
            foreach(var order in Orders)
            {
                if(_ordPosTrkUtility.IsFinalState(order))
                {
                    continue;
                }

                var orderPrice = OrdersUtility.GetOrderPrice(order, BestBidPrice, BestAskPrice);

                // A result of 0 or more keeps the order at Price itself as well as those beyond it
                // in the comparator's direction on the split ladder.
                if(_priceComparator.CompareOnSplitLadder(orderPrice, Price, PriceType) >= 0)
                {
                    filteredOrders.Add(order);
                    // For example, with Price 100 and kept orders at 100 and 101, the order at 101
                    // sets the flag. Kept orders only at 100 leave it false.
                    if(!areThereOrderWithNonOutputPrice && orderPrice.Compare(Price) != 0)
                    {
                        areThereOrderWithNonOutputPrice = true;
                    }
                }
            }

            // if there orders with non output prices -> need to pick nearest one and start from it 
            if (areThereOrderWithNonOutputPrice)
            {
				// Reordering happens only when the flag is set; otherwise the list keeps the input
				// order.
				var newestOrder = OrdersUtility.GetNearestOrder(filteredOrders, Price, BestBidPrice, BestAskPrice);
                if(newestOrder != null)
                {
                    filteredOrders.Remove(newestOrder);
                    filteredOrders.Insert(0, newestOrder);
                }
            }

            // The flag travels with the result. NearestOutOfViewWorkingOrderCalculator then
            // reports a quantity and a scroll icon, and the output classes report no newest order.
            return new OrderFilteringResult(filteredOrders, areThereOrderWithNonOutputPrice);
        }

        #endregion

        #region Private fields

        private readonly IOrdPosTrkUtility _ordPosTrkUtility;
        private readonly IPriceComparator _priceComparator;

        #endregion
    }
}
