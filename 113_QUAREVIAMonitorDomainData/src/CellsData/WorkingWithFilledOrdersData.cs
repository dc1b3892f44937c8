/*
 * Extends the working orders data of a cell with the size already filled, passing every other
 * argument to the base constructor unchanged.
 */
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;

namespace QUAREVIA.Monitor.Domain.Data.CellsData
{
    public sealed class WorkingWithFilledOrdersData : WorkingOrdersData
    {
        /// <summary>
        /// Public readonly field, set once in the constructor; nothing here checks it against
        /// OrderSize.
        /// </summary>
        public readonly decimal OrderFillSize;

        /// <summary>
        /// fillSize sits third in the argument list, between ordersCount and the icon accessor,
        /// unlike the base constructor's order, so arguments cannot be passed positionally as for
        /// the base.
        /// </summary>
        public WorkingWithFilledOrdersData(decimal size,
            int ordersCount,
            decimal fillSize,
            IOrderTypeIconAccessor orderTypeIconAccessor,
            Image outOfViewIcon,
            Image orderInfoIcon,
            Image checkmarkIcon,
            bool areThereBuyOrders,
            bool areThereSellOrders,
            bool isAllowedToModifyOrderSizeInCell,
            bool isAllowedToCancelOrdersInCell,
            bool isAllowedToModifyOrdersPriceInCell,
            bool hasOnlyOutputPriceOrders,
            bool isAcknowledgeDelayed,
            bool isOutOfViewOrdersDisplayMode)
            : base(
                size,
                ordersCount,
                orderTypeIconAccessor,
                outOfViewIcon,
                orderInfoIcon,
                checkmarkIcon,
                areThereBuyOrders,
                areThereSellOrders,
                isAllowedToModifyOrderSizeInCell,
                isAllowedToCancelOrdersInCell,
                isAllowedToModifyOrdersPriceInCell,
                hasOnlyOutputPriceOrders,
                isAcknowledgeDelayed,
                isOutOfViewOrdersDisplayMode)

        {

            OrderFillSize = fillSize;
        }
    }
}
