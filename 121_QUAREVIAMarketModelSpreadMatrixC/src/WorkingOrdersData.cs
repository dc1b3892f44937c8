/*
 * Tracks working orders on one side: total lots, sorted order prices and the current price. From
 * these it derives a state: NoOrders for zero lots, HasOrderAtBestPrice when the current price is
 * one of the order prices, otherwise HasOrder. SetCurrentPrice updates that state and reports when
 * the change matters. Compare reports differences between two values, and GetDescriptionForTooltip
 * renders the lots as a one-line label. Unknown and Reset set the Unknown state, which
 * SetCurrentPrice keeps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Describes the structure of working orders in several prices.
    /// </summary>
    public struct WorkingOrdersData
    {
        #region Constants

        internal const string UNAVAILABLE_DATA_TOOL_TIP = "Unavailable";

        #endregion

        #region Fields

        private decimal _totalLots;
        /// <summary>
        /// Kept sorted with DoubleUtility.Comparer so BinarySearch can be used; it is null in a
        /// default struct. Copies of the struct share this one list, so Reset on any copy empties
        /// it for all of them.
        /// </summary>
        private readonly List<double> _orderPrices;
        private double _currentPrice;
        private WorkingOrdersState _state;

        #endregion

        #region Construction
        /// <summary>
        /// Create structure which describes the structure of working orders in several prices.
        /// </summary>
        /// <param name="ordersLots">Amount of working orders in lots.</param>
        /// <param name="orderPrices">list of prices with working orders.</param>
        /// <seealso cref="WorkingOrdersData.Unknown"/>
        public WorkingOrdersData(decimal ordersLots, IEnumerable<double> orderPrices)
            : this()
        {
            _totalLots = ordersLots;

            if(CollectionsUtil.IsEmpty(orderPrices))
            {
                _orderPrices = new List<double>();
            }
            else
            {
                _orderPrices = new List<double>(orderPrices);
                // BinarySearch in SetCurrentPrice and getState depends on this order.
                _orderPrices.Sort(DoubleUtility.Comparer);
            }

            // With nonzero lots, the state therefore starts as HasOrder until a current price
            // arrives.
            _currentPrice = PriceVolumePair.PRICE_NOT_SET;
            _state = getState(_totalLots, _currentPrice, _orderPrices);
        }

        #endregion
        #region Properties

        public WorkingOrdersState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Returns <b>WorkingOrdersData</b> value which corresponds to unknown state of orders.
        /// </summary>
        public static WorkingOrdersData Unknown
        {
            get
            {
                // valueless structure corresponds to "unknown" state of working orders data
                WorkingOrdersData initial = new WorkingOrdersData();
                // Reset sets the state to Unknown; the price list stays null here.
                initial.Reset();
                return initial;
            }
        }

        #endregion Properties

        #region Public

        public string GetDescriptionForTooltip(bool isBuyOrder, IQuoteDispatcher dispatcher)
        {
            // Without a dispatcher, lots are printed in the invariant culture, so 2.5 becomes
            // "2.5".
            Func<decimal, string> formatVolumeFunc = dispatcher == null
                ? (size => size.ToString(CultureInfo.InvariantCulture))
                : dispatcher.FormatVolumeHiPrecision;

            var lotsDescription = State == WorkingOrdersState.Unknown
                ? UNAVAILABLE_DATA_TOOL_TIP
                : formatVolumeFunc(_totalLots);

            // For example, "WrkgB: 3" or "WrkgS: Unavailable".
            return string.Format("Wrkg{0}: {1}", isBuyOrder ? "B" : "S", lotsDescription);
        }

        /// <summary>
        /// PRICE_NOT_SET is ignored. The flag is raised only when the price changes to or from one
        /// of the order prices. An Unknown state stays Unknown.
        /// </summary>
        public MarketDataChangeType SetCurrentPrice(double currentPrice)
        {
            var result = MarketDataChangeType.None;

            if(currentPrice == PriceVolumePair.PRICE_NOT_SET)
                return result;

            // Flags only a move onto or off an order price. With an order at 100, a move from 99
            // to 100 flags, but a move from 98 to 99 does not. A null list never flags.
            if (_currentPrice != currentPrice &&
                _orderPrices != null &&
                (_orderPrices.BinarySearch(currentPrice, DoubleUtility.Comparer) >= 0 ||
                 _orderPrices.BinarySearch(_currentPrice, DoubleUtility.Comparer) >= 0))
            {
                result = result | MarketDataChangeType.WorkingOrdersState;
            }

            // The price is stored even while the state stays Unknown.
            _currentPrice = currentPrice;
            if (_state != WorkingOrdersState.Unknown)
                _state = getState(_totalLots, _currentPrice, _orderPrices);

            return result;
        }

        public MarketDataChangeType Compare(WorkingOrdersData data)
        {
            if (_totalLots != data._totalLots ||
                _state != data._state ||
                !CollectionsUtil.Equals(_orderPrices, data._orderPrices))
            {
                return MarketDataChangeType.WorkingOrdersState;
            }

            return MarketDataChangeType.None;
        }

        public void Reset()
        {
            _totalLots = default(decimal);

            if (_orderPrices != null)
                _orderPrices.Clear();

            _currentPrice = PriceVolumePair.PRICE_NOT_SET;
            _state = WorkingOrdersState.Unknown;
        }

        #endregion

        #region Privates

        /// <summary>
        /// Zero lots are checked first, so the list is not searched in that case. For example, 5
        /// lots with prices 99 and 100 give HasOrderAtBestPrice at 100 and HasOrder at 101.
        /// </summary>
        private static WorkingOrdersState getState(decimal ordersLots, double currentPrice, List<double> orderPrices)
        {
            return ordersLots == 0M
                    ? WorkingOrdersState.NoOrders
                    : orderPrices.BinarySearch(currentPrice, DoubleUtility.Comparer) < 0
                        ? WorkingOrdersState.HasOrder
                        : WorkingOrdersState.HasOrderAtBestPrice;
        }

        #endregion Privates
    }
}
