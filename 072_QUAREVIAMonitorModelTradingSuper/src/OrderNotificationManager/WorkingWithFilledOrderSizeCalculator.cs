/*
 * Builds the cell data for working-with-filled cells. It reuses the base working-size calculation
 * and adds the total filled size and the number of matched orders. The permission flags come from
 * the inherited checks, applied to the same filtering result. The equal-price flag is the negation
 * of the filter's flag for a non-cell price, so one off-price order among those matched clears it.
 * calculateOrderFillSize sums FillSize over the filtered orders. An empty list gives 0, and orders
 * filled by 3 and 2 give 5.
 */
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
	internal sealed class WorkingWithFilledOrderSizeCalculator : WorkingOrderSizeCalculator
	{
		public WorkingWithFilledOrderSizeCalculator(
			ITradingEnablementsHolder tradingEnablementsHolder,
			IOrderGraphics orderGraphics,
			IOrdPosTrkUtility ordPosTrkUtility)
			: base(tradingEnablementsHolder, orderGraphics, ordPosTrkUtility)
		{
		}

		protected override WorkingOrdersData CreateOrdersData(
			decimal orderRemainSize,
			IOrderTypeIconAccessor orderTypeIconAccessor,
			Image outOfViewIcon,
			Image orderInfoIcon,
			Image checkmarkImage,
			bool areThereBuyOrders,
			bool areThereSellOrders,
			bool isAcknowledgeDelayed,
			OrderFilteringResult orderFilteringResult)
		{
			decimal orderFillSize = calculateOrderFillSize(orderFilteringResult.FilteredOrders);
			var orderCount = orderFilteringResult.FilteredOrders.Count;
			bool isAllowedToModifyOrderSizeInCellCalculation = IsAllowedToModifyOrderSizeInCellCalculation(orderFilteringResult);
			bool isAllowedToCancelOrdersInCellCalculation = IsAllowedToCancelOrdersInCellCalculation(orderFilteringResult);
			bool isAllowedToModifyOrderPriceInCellCalculation = IsAllowedToModifyOrdersPriceInCellCalculation(orderFilteringResult);
			// An empty filtering result leaves the non-cell-price flag false, so this reports
			// true.
			bool isAllOrdersHaveEqualPrice = !orderFilteringResult.AreThereOrdersWithNonOutputPrice;
			return
				new WorkingWithFilledOrdersData(
					orderRemainSize,
					orderCount,
					orderFillSize,
					orderTypeIconAccessor,
					outOfViewIcon,
					orderInfoIcon,
					checkmarkImage,
					areThereBuyOrders,
					areThereSellOrders,
					isAllowedToModifyOrderSizeInCellCalculation,
					isAllowedToCancelOrdersInCellCalculation,
					isAllowedToModifyOrderPriceInCellCalculation,
					isAllOrdersHaveEqualPrice,
					isAcknowledgeDelayed,
					false);
		}

		private static decimal calculateOrderFillSize(IEnumerable<IOrderState> filteredOrders)
		{
			decimal fillSize = 0m;

			foreach (var orderState in filteredOrders)
			{
				fillSize += orderState.FillSize;
			}

			return fillSize;
		}
	}
}
