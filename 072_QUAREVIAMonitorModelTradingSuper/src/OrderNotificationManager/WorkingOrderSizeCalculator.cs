/*
 * Builds the WorkingOrdersData for one cell from an OrderFilteringResult. Create adds up the
 * remaining sizes, picks the newest order unless some orders have a non-output price, and asks
 * IOrderGraphics for the order-type, info and filled icons. CreateOrdersData then adds the modify,
 * cancel and price-modify permissions, which depend both on the trading enablements and on
 * per-order checks by IOrdPosTrkUtility. CreateOrdersData is virtual, so a subclass can build
 * different data from the same computed inputs.
 */
namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    #region Using Directives

    using System.Collections.Generic;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Market.Domain.Data;
    using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
    using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
    using QUAREVIA.Monitor.Domain.Data.CellsData;
    using QUAREVIA.Monitor.Model.Data;
    using QUAREVIA.Monitor.Model.TradingSupervisorContract;
    using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
    using System.Drawing;
    using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

    #endregion

    internal class WorkingOrderSizeCalculator : IOrderValueCalculator<WorkingOrdersData>
    {
        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
        
        private readonly IOrderGraphics _orderGraphics;
       
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;

        public WorkingOrderSizeCalculator(ITradingEnablementsHolder tradingEnablementsHolder, IOrderGraphics orderGraphics, IOrdPosTrkUtility ordPosTrkUtility)
        {
            _tradingEnablementsHolder = QUAREVIAUtils.EnsureArgumentNotNull(tradingEnablementsHolder, "tradingEnablementsHolder");
            _orderGraphics = QUAREVIAUtils.EnsureArgumentNotNull(orderGraphics, "orderGraphics");
            _ordPosTrkUtility = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
        }

        public WorkingOrdersData Create(OrderFilteringResult orderFilteringResult)
        {
            QUAREVIAUtils.EnsureArgumentNotNull(orderFilteringResult, "orderFilteringResult");

            // True only when more than one order passed the filter. For example, one order gives
            // false and two orders give true.
            var oneFilteredOrderState = orderFilteringResult.FilteredOrders.Count > 1;

            // The newest order is null whenever some orders have a non-output price. In that case
            // isAcknowledgeDelayed is false and the icon accessor receives null.
            var theNewestOrder = orderFilteringResult.AreThereOrdersWithNonOutputPrice ? null : OrdersUtility.GetNewestOrder(orderFilteringResult.FilteredOrders);

            var orderRemainSize = calculateOrderSize(orderFilteringResult.FilteredOrders);
            bool isAcknowledgeDelayed = theNewestOrder != null && theNewestOrder.IsAcknowledgeDelayed;
            bool hasBuySideOrders = CollectionsUtil.Exists(orderFilteringResult.FilteredOrders, orderState => orderState.Side == OrderSide.Buy);
            bool hasSellSideOrders = CollectionsUtil.Exists(orderFilteringResult.FilteredOrders, orderState => orderState.Side == OrderSide.Sell);

            var orderTypeIconAccessor = _orderGraphics.GetOrderTypeIconsAccessor(theNewestOrder, oneFilteredOrderState, isAcknowledgeDelayed);

            // No info icon is produced for an empty result or when some orders have a non-output
            // price.
            var orderInfoIcon = orderFilteringResult.AreThereOrdersWithNonOutputPrice || orderFilteringResult.FilteredOrders.Count == 0
                ? null
                : _orderGraphics.GetOrderInfoIcon(orderFilteringResult.FilteredOrders);

            // The filled checkmark depends on a total remaining size of exactly zero. This also
            // covers an empty list, because the sum of no orders is 0. For example, two orders
            // with remaining sizes 0 and 0 both count as filled.
            var checkmarkIcon = orderRemainSize == 0 ? _orderGraphics.GetFilledOrderIcon() : null;

            // Create always passes null for the out-of-view icon.
            return CreateOrdersData(
                orderRemainSize,
                orderTypeIconAccessor,
                null,
                orderInfoIcon,
                checkmarkIcon,
                hasBuySideOrders,
                hasSellSideOrders,
                isAcknowledgeDelayed,
                orderFilteringResult);
        }

        /// <summary>
        /// Size editing in the cell needs modification to be enabled, exactly one filtered order,
        /// no orders with a non-output price, and a remaining size other than zero. For example,
        /// one order with 3 left goes on to CanOrderBeModified, while two orders, or one order with
        /// 0 left, return false.
        /// </summary>
        protected bool IsAllowedToModifyOrderSizeInCellCalculation(OrderFilteringResult orderFilteringResult)
        {
            try
            {
                if (!_tradingEnablementsHolder.IsOrderModificationEnabled)
                {
                    return false;
                }

                if (orderFilteringResult.AreThereOrdersWithNonOutputPrice || orderFilteringResult.FilteredOrders.Count != 1 || orderFilteringResult.FilteredOrders[0].RemainSize == 0)
                {
                    return false;
                }

                return _ordPosTrkUtility.CanOrderBeModified(orderFilteringResult.FilteredOrders[0]);
            }
            catch (OrdPosTrkException e)
            {
                throw ExceptionUtils.CreateAndLog(e, "WorkingOrderSizeCalculator", "IsAllowedToModifyOrderSizeInCellCalculation", "Method call failed.");
            }
        }

        /// <summary>
        /// Returns true as soon as any filtered order can be cancelled and stops there. It returns
        /// false when cancellation is disabled or some orders have a non-output price.
        /// </summary>
        protected bool IsAllowedToCancelOrdersInCellCalculation(OrderFilteringResult orderFilteringResult)
        {
            try
            {
                if (_tradingEnablementsHolder.IsOrderCancellationEnabled && !orderFilteringResult.AreThereOrdersWithNonOutputPrice)
                {
                    foreach (var order in orderFilteringResult.FilteredOrders)
                    {
                        if (_ordPosTrkUtility.CanOrderBeCancelled(order))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (OrdPosTrkException e)
            {
                throw ExceptionUtils.CreateAndLog(e, "WorkingOrderSizeCalculator", "IsAllowedToModifyOrderSizeInCellCalculation", "Method call failed.");
            }
        }

        /// <summary>
        /// Each order must pass both the general modify check and the price modify check; the first
        /// order that passes both makes the result true.
        /// </summary>
        protected bool IsAllowedToModifyOrdersPriceInCellCalculation(OrderFilteringResult orderFilteringResult)
        {
            try
            {
                if (_tradingEnablementsHolder.IsOrderModificationEnabled && !orderFilteringResult.AreThereOrdersWithNonOutputPrice)
                {
                    foreach (var order in orderFilteringResult.FilteredOrders)
                    {
                        if (_ordPosTrkUtility.CanOrderBeModified(order) && _ordPosTrkUtility.CanOrderPriceBeModified(order))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (OrdPosTrkException e)
            {
                throw ExceptionUtils.CreateAndLog(e, "WorkingOrderSizeCalculator", "IsAllowedToModifyOrderSizeInCellCalculation", "Method call failed.");
            }
        }

        /// <summary>
        /// ordersCount counts every filtered order. hasOrders is only the negation of the
        /// non-output-price flag, so an empty result still sets hasOrders to true. The final
        /// constructor argument is always false here.
        /// </summary>
        protected virtual WorkingOrdersData CreateOrdersData(decimal orderRemainSize,
            IOrderTypeIconAccessor orderTypeIconAccessor,
            Image outOfViewIcon,
            Image orderInfoIcon,
            Image checkmarkIcon,
            bool areThereBuyOrders,
            bool areThereSellOrders,
            bool isAcknowledgeDelayed,
            OrderFilteringResult orderFilteringResult)
        {
            var ordersCount = orderFilteringResult.FilteredOrders.Count;
            var canBeModified = IsAllowedToModifyOrderSizeInCellCalculation(orderFilteringResult);
            var canBeCancelled = IsAllowedToCancelOrdersInCellCalculation(orderFilteringResult);
            var canBeModifiedPriceOnly = IsAllowedToModifyOrdersPriceInCellCalculation(orderFilteringResult);
            var hasOrders = !orderFilteringResult.AreThereOrdersWithNonOutputPrice;

            return new WorkingOrdersData(orderRemainSize, ordersCount, orderTypeIconAccessor, outOfViewIcon, orderInfoIcon, checkmarkIcon, areThereBuyOrders, areThereSellOrders,
                                         canBeModified, canBeCancelled, canBeModifiedPriceOnly, hasOrders, isAcknowledgeDelayed, false);
        }

        /// <summary>
        /// Adds up RemainSize over all orders, starting from 0m, so an empty sequence returns 0.
        /// </summary>
        private static decimal calculateOrderSize(IEnumerable<IOrderState> filteredOrders)
        {
            var result = 0m;
            foreach (var order in filteredOrders)
            {
                result += order.RemainSize;
            }

            return result;
        }
    }
}
