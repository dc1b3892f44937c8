/*
 * Describes one working order cell for the preview from six settable fields and fixed answers.
 * Apart from those fields, each member declared here returns a constant, except IsStackedOrder,
 * which is derived from the order count, so the cell changes only when the preview calls the
 * setters.
 */
using System.Drawing;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Preview.Cells
{
    /// <summary>
    /// A sample working order cell of the preferences preview: the preview sets the size, the count
    /// and on which side an order works and whether it stands at the best price. It has no icons
    /// and allows no changes.
    /// </summary>
    internal sealed class WorkingOrderTradingCellMock : CellMock, IWorkingOrderTradingCell
    {
        /// <summary>
        /// Size, count and side flags are independent: nothing checks that OrderSize agrees with
        /// OrdersCount or that a side flag is set when orders exist.
        /// </summary>
        public decimal OrderSize { get; set; }

        public int OrdersCount { get; set; }

        public bool IsBuyOrderAtBestBidExists { get; set; }

        public bool IsSellOrderAtBestAskExists { get; set; }

        public bool IsBuyOrdersExists { get; set; }

        public bool IsSellOrdersExists { get; set; }

        public Image OrderInfoIcon
        {
            get { return null; }
        }

        public Image OutOfViewIcon
        {
            get { return null; }
        }

        public Image InsideMarketIcon
        {
            get { return null; }
        }

        public Image CheckmarkIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Derived rather than stored, so it can't disagree with OrdersCount: 3 orders give true,
        /// while 1 or 0 give false.
        /// </summary>
        public bool IsStackedOrder
        {
            get { return OrdersCount > 1; }
        }

        /// <summary>
        /// The three in-cell edit permissions are all false, so the cell reports that its size, its
        /// orders and its price can't be changed from the grid.
        /// </summary>
        public bool IsAllowedToModifyOrderSizeInCell
        {
            get { return false; }
        }

        public bool IsAllowedToCancelOrdersInCell
        {
            get { return false; }
        }

        public bool IsAllowedToModifyPriceInCell
        {
            get { return false; }
        }

        public bool IsOutOfViewOrdersDisplayMode
        {
            get { return false; }
        }

        public bool IsInsideMarketOrdersExist
        {
            get { return false; }
        }

        public bool HasRunningNotification
        {
            get { return false; }
        }

        public bool HasCheckmarkNotification
        {
            get { return false; }
        }

        /// <summary>
        /// A fixed zero, whatever text the cell shows.
        /// </summary>
        public double Price
        {
            get { return 0; }
        }

        public bool IsAcknowledgeDelayed
        {
            get { return false; }
        }

        public bool HasOnlyOutputPriceOrders
        {
            get { return false; }
        }

        public Image GetOrdersTypeIcon(Size size)
        {
            return null;
        }
    }
}
