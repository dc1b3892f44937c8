/*
 * Picks, from the base filter's orders, the ones that are still live and whose price lands on this
 * cell's price once it is rounded to a tick. Each non-final order is priced against the current
 * best bid and ask, and then matched through the overridable IsPricesMatch. The result carries
 * those orders and a flag. The flag is set when any kept order's rounded price is not equal to the
 * cell price.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
	internal class OrderFilter : CachingOrderFilter
	{
		private readonly IOrdPosTrkUtility _ordPosTrkUtility;

		public OrderFilter(IOrdPosTrkUtility ordPosTrkUtility)
		{
			_ordPosTrkUtility = ExceptionUtils.EnsureArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
		}

		protected override OrderFilteringResult FilterOrders()
		{
			bool areThereOrdersWithNonOutputPrice = false;
			var filteredOrders =
				new List<IOrderState>();

			foreach (var orderState in Orders)
			{
				// Orders in a final state never show in a cell, whatever their price.
				if (!_ordPosTrkUtility.IsFinalState(orderState))
				{
					var orderPrice =
						OrdersUtility
							.GetOrderPrice(
								orderState,
								BestBidPrice,
								BestAskPrice);
					double? roundTo =
						PriceCalculator
							.RoundToNearest(orderPrice);

					// A null rounded price drops the order.
					if (roundTo != null &&
						IsPricesMatch(roundTo.Value, Price, PriceType))
					{
						filteredOrders.Add(orderState);

						// With the default IsPricesMatch, a match already means the two prices are
						// equal, so this flag stays false. It can turn true only when an override
						// also accepts prices that differ.
						if (!areThereOrdersWithNonOutputPrice &&
							DoubleUtility.Compare(roundTo, Price) != 0)
						{
							areThereOrdersWithNonOutputPrice = true;
						}
					}
				}
			}

			return new OrderFilteringResult(filteredOrders, areThereOrdersWithNonOutputPrice);
		}

		protected virtual bool IsPricesMatch(
			double orderPrice,
			double cellPrice,
			PriceType priceType)
		{
			return DoubleUtility.Compare(orderPrice, cellPrice) == 0;
		}
	}
}
