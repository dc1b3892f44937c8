/*
 * Bundles the working orders at one price for a trading cell with inside-market data, an optional
 * total and best bid/ask flags. Ordering and equality look only at OrdersData.OrderSize, so cells
 * at different prices with the same size are equal; ToString returns the text passed in.
 */
using System;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.Domain.Data.CellsData
{
    public sealed class WorkingOrderTradingCellData :
        IComparable<WorkingOrderTradingCellData>,
        IEquatable<WorkingOrderTradingCellData>
    {
        private readonly string _formattedOrdersData;

        /// <summary>
        /// Shortcut for cells without inside-market details: passes a new empty
        /// InsideMarketWorkingOrderData and a null total to the full constructor.
        /// </summary>
        public WorkingOrderTradingCellData(
            WorkingOrdersData ordersData,
            double price,
            bool isBuyOrderAtBestBidExists,
            bool isSellOrderAtBestAskExists,
            string formattedOrdersData)
            : this(
                ordersData,
                new InsideMarketWorkingOrderData(),
                null,
                price,
                isBuyOrderAtBestBidExists,
                isSellOrderAtBestAskExists,
                formattedOrdersData)
        {
        }

        /// <summary>
        /// OrdersData and InsideMarketOrdersData are checked with EnsureArgumentNotNull and
        /// assigned its result; the other values are stored unchecked, and totalOrdersCount lands
        /// in TotalOrdersSize.
        /// </summary>
        public WorkingOrderTradingCellData(
            WorkingOrdersData ordersData,
            InsideMarketWorkingOrderData insideMarketOrdersData,
            decimal? totalOrdersCount,
            double price,
            bool isBuyOrderAtBestBidExists,
            bool isSellOrderAtBestAskExists,
            string formattedOrdersData)
        {
            OrdersData = QUAREVIAUtils.EnsureArgumentNotNull(ordersData,
                "ordersData");
            InsideMarketOrdersData = QUAREVIAUtils.EnsureArgumentNotNull(insideMarketOrdersData,
                "insideMarketOrdersData");
            TotalOrdersSize = totalOrdersCount;
            Price = price;
            IsBuyOrderAtBestBidExists = isBuyOrderAtBestBidExists;
            IsSellOrderAtBestAskExists = isSellOrderAtBestAskExists;
            _formattedOrdersData = formattedOrdersData;
        }

        public WorkingOrdersData OrdersData { get; private set; }

        public InsideMarketWorkingOrderData InsideMarketOrdersData { get; private set; }

        public decimal? TotalOrdersSize { get; private set; }

        public double Price { get; private set; }

        public bool IsBuyOrderAtBestBidExists { get; private set; }

        public bool IsSellOrderAtBestAskExists { get; private set; }

        #region IComparable<WorkingOrderTradingCellData> Members

        /// <summary>
        /// Relies on OrdersData being set by the constructor; other must not be null.
        /// </summary>
        public int CompareTo(WorkingOrderTradingCellData other)
        {
            return OrdersData.OrderSize.CompareTo(other.OrdersData.OrderSize);
        }

        #endregion

        #region IEquatable<WorkingOrderTradingCellData> Members

        public bool Equals(WorkingOrderTradingCellData other)
        {
            if (other == null) {
                return false;
            }

            return OrdersData.OrderSize == other.OrdersData.OrderSize;
        }

        #endregion

        /// <summary>
        /// The formatted text may be null, since the constructor does not check it.
        /// </summary>
        public override string ToString()
        {
            return _formattedOrdersData;
        }
    }
}
