/*
 * Describes a cell that shows working orders at one price. It exposes icons for its states, the
 * total size and count of orders, and which sides hold orders. It also tells which edits the cell
 * allows and which notifications are running.
 */
using System.Drawing;

using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IWorkingOrderTradingCell: IPortfolioMonitorCell
    {
        Image OrderInfoIcon { get; }

        Image OutOfViewIcon { get; }

        Image InsideMarketIcon { get; }

        Image CheckmarkIcon { get; }

        decimal OrderSize { get; }

        int OrdersCount { get; }

        bool IsBuyOrderAtBestBidExists { get; }

        bool IsSellOrderAtBestAskExists { get; }

        bool IsStackedOrder { get; }

        bool IsBuyOrdersExists { get; }

        bool IsSellOrdersExists { get; }

        bool IsAllowedToModifyOrderSizeInCell { get; }

        bool IsAllowedToCancelOrdersInCell { get; }

        bool IsAllowedToModifyPriceInCell { get; }

        bool IsOutOfViewOrdersDisplayMode { get; }

        bool IsInsideMarketOrdersExist { get; }

        bool HasRunningNotification { get; }

        bool HasCheckmarkNotification { get; }

        /// <summary>
        /// Price is a double here, while OrderSize is a decimal.
        /// </summary>
        double Price { get; }

        bool IsAcknowledgeDelayed { get; }

        bool HasOnlyOutputPriceOrders { get; }

        /// <summary>
        /// Takes a size, so the icon can be produced for the cell's current dimensions.
        /// </summary>
        Image GetOrdersTypeIcon(Size size);
    }
}
