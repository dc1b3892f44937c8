/*
 * Describes the working orders gathered in one cell: total size, order count, which sides are
 * present, which edits the cell permits, display modes and icons. All values come from the
 * constructor; IsStackedOrder is the only derived one, and the order type icon is fetched on
 * demand from the accessor. The class is not sealed, and WorkingWithFilledOrdersData extends it
 * with a fill size.
 */
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;

namespace QUAREVIA.Monitor.Domain.Data.CellsData
{
    public class WorkingOrdersData
    {
        public WorkingOrdersData(
            decimal size, 
            int ordersCount,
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
        {
            OrderTypeIconAccessor = orderTypeIconAccessor;
            OrderSize = size;
            OrdersCount = ordersCount;
            // Stacked means more than one order: a count of 3 gives true, while 1 or 0 gives
            // false.
            IsStackedOrder = OrdersCount > 1;

            IsBuyOrdersExist = areThereBuyOrders;
            IsSellOrdersExist = areThereSellOrders;
            OrderInfoIcon = orderInfoIcon;
            OutOfViewIcon = outOfViewIcon;
            CheckmarkIcon = checkmarkIcon;

            IsAllowedToModifyOrderSizeInCell = isAllowedToModifyOrderSizeInCell;            
            IsAllowedToCancelOrdersInCell = isAllowedToCancelOrdersInCell;
            IsAllowedToModifyOrdersPriceInCell = isAllowedToModifyOrdersPriceInCell;
            HasOnlyOutputPriceOrders = hasOnlyOutputPriceOrders;
            IsAcknowledgeDelayed = isAcknowledgeDelayed;
            IsOutOfViewOrdersDisplayMode = isOutOfViewOrdersDisplayMode;
        }

        public decimal OrderSize { get; private set; }

        public int OrdersCount { get; private set; }

        public bool IsStackedOrder { get; private set; }

        public bool IsBuyOrdersExist { get; private set; }

        public bool IsSellOrdersExist { get; private set; }

        public bool IsAllowedToModifyOrderSizeInCell { get; private set; }

        public bool IsAllowedToModifyOrdersPriceInCell { get; private set; }

        public bool IsAllowedToCancelOrdersInCell { get; private set; }

        public bool IsOutOfViewOrdersDisplayMode { get; private set; }

        public bool IsAcknowledgeDelayed { get; private set; }

        public bool HasOnlyOutputPriceOrders { get; private set; }

        public Image OrderInfoIcon{get; private set;}

        public Image OutOfViewIcon{get; private set;}
        
        /// <summary>
        /// Internal, so only this assembly reaches the accessor directly; other code goes through
        /// GetOrderTypeIcon.
        /// </summary>
        internal IOrderTypeIconAccessor OrderTypeIconAccessor{get; private set;}

        public Image CheckmarkIcon { get; private set; }

        /// <summary>
        /// Returns null when no accessor was supplied, otherwise whatever the accessor returns for
        /// the requested size.
        /// </summary>
        public Image GetOrderTypeIcon(Size size)
        {
            if (OrderTypeIconAccessor == null)
            {
                return null;
            }

            return OrderTypeIconAccessor.GetIconBySize(size);
        }        
    }
}
