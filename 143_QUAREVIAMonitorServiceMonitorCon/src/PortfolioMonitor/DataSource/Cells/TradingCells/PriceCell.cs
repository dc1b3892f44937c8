/*
 * A portfolio monitor price cell. On each data update it derives display flags from the latest
 * PriceData: whether the price equals the row's high or low, whether an order price is
 * highlighted, whether volume is implied, and whether a trade-status highlight should be drawn.
 * Trade-side highlighting is registered with a shared notification manager, keyed by this cell.
 * UpdateCellData reports a change when either the data or any derived flag differs. Unsubscribing
 * removes that registration.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    internal sealed class PriceCell : NumericTradingCell<PriceData, double>,
        IPriceCell
    {
        private readonly IOrderPriceHighlightingManager _orderPriceHighlightingManager;
        private readonly NotificationsManagerBase<IPortfolioMonitorCell, TradeStatusNotificationState> _tradeStatusNotificationManager;
        /// <summary>
        /// Last value passed to updateTradeStatusHighlightingNotifications. It lets that method add
        /// or remove the notification only on a transition, so repeated updates with the same value
        /// leave the manager alone.
        /// </summary>
        private bool _isTradeSideHighlightingNeeded;

        public PriceCell(ISubscribableValueOutput<PriceData> valueOutput, IPortfolioMonitorColumn column,
            IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager,
            IOrderPriceHighlightingManager orderPriceHighlightingManager,
            NotificationsManagerBase<IPortfolioMonitorCell, TradeStatusNotificationState> tradeStatusNotificationManager)
            : base(valueOutput, column, row, cellComparisonManager)
        {
            _orderPriceHighlightingManager = QUAREVIAUtils.EnsureArgumentNotNull(orderPriceHighlightingManager, "orderPriceHighlightingManager");
            _tradeStatusNotificationManager = QUAREVIAUtils.EnsureArgumentNotNull(tradeStatusNotificationManager, "tradeStatusNotificationManager");
        }
        /// <summary>
        /// This getter and the other data-based getters below fall back to a default (false, Trade,
        /// 0, null or None) until LastOutputData exists.
        /// </summary>
        public bool IsPriceIncreasedWithDistance
		{
            get { return LastOutputData == null ? false : LastOutputData.Value.IsPriceIncreasedWithDistance; }
        }

        public bool IsHighPrice
        {
            get; 
            private set;
        }

        public bool IsLowPrice
        {
            get; 
            private set;
        }

        public bool IsPriceHighlighted
        {
            get; 
            private set;
        }

        public override bool IsTradeStatusHighlighted
        {
            get;
            protected set;
        }

        public bool IsBidPrice
        {
            // Casts Column to PortfolioMonitorTradingColumn, so a column of any other type throws
            // InvalidCastException here and in IsAskPrice.
            get { return ((PortfolioMonitorTradingColumn)Column).TradingEntitySpecification.TradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.Bid; }
        }

        public bool IsAskPrice
        {
            get { return ((PortfolioMonitorTradingColumn)Column).TradingEntitySpecification.TradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.Ask; }
        }

        public bool IsVolumeImplied
        {
            get; 
            private set;
        }

        public PriceTypeInfo PriceTypeInfo
        {
            get { return LastOutputData == null ? PriceTypeInfo.Trade : LastOutputData.Value.PriceTypeInfo; }
        }

        public decimal PositionQuantity
        {
            get { return LastOutputData == null ? 0M : LastOutputData.Value.PositionQuantity; }
        }

        public int? CustomPriceDistance
		{
            get { return LastOutputData == null ? null : LastOutputData.Value.CustomPriceDistance; }
        }

        public PriceType CustomPriceType
        {
            get { return LastOutputData == null ? PriceType.None : LastOutputData.Value.CustomPriceType; }
        }

        public FormattedPriceData GetPriceToolTipData()
		{
            // Casts the subscribed output to IPriceOutput to get the formatted tooltip data.
            return ((IPriceOutput)SubscribableValueOutput).GetFormattedPriceData();
        }

        protected override bool UpdateCellData()
        {
            // The base update runs first, so LastOutputData holds the newest value before any flag
            // is derived from it.
            bool isDataChanged = base.UpdateCellData();
            // Every flag starts as false, so an update that has no data clears them all.
            bool isHighPrice = false;
            bool isLowPrice = false;
            bool isPriceHighlighted = false;
            bool isVolumeImplied = false;
            bool isTradeSideHighlightingNeeded = false;

            if (LastOutputData != null)
            {
                double price = LastOutputData.Value.DecimalPrice;
                // DoubleUtility.Compare decides equality of the doubles here; a result of 0 counts
                // as equal.
                bool isBidEqualToAsk = DoubleUtility.Compare(LastOutputData.Value.BestBidPrice, LastOutputData.Value.BestAskPrice) == 0;
                bool isBidEqualToPrice = DoubleUtility.Compare(LastOutputData.Value.BestBidPrice, price) == 0;
                bool isAskEqualToPrice = DoubleUtility.Compare(LastOutputData.Value.BestAskPrice, price) == 0;
                // A price equal to the row's High is marked high, except in a bid column where
                // bid, ask and price all coincide. Example: with High, bid, ask and price all at
                // 10.5, a bid column gives false and an ask column gives true.
                isHighPrice = DoubleUtility.Compare(Row.PriceDisplayHint.High, price) == 0 && !(IsBidPrice && isBidEqualToAsk && isBidEqualToPrice);
                // Mirror of the high rule: a price equal to Low is not marked low in an ask column
                // where bid, ask and price all coincide.
                isLowPrice = DoubleUtility.Compare(Row.PriceDisplayHint.Low, price) == 0 && !(IsAskPrice && isBidEqualToAsk && isAskEqualToPrice);
                isPriceHighlighted = _orderPriceHighlightingManager.IsPricesToHighlight(price);
                isVolumeImplied = LastOutputData.Value.IsVolumeImplied;
                isTradeSideHighlightingNeeded = LastOutputData.Value.IsTradeSideHighlightingNeeded;
            }

            // A change is reported when the base data changed or any of the four derived flags
            // flipped; the trade-status flag is added further down.
            bool updated = isDataChanged
                || IsHighPrice != isHighPrice
                || IsLowPrice != isLowPrice
                || IsPriceHighlighted != isPriceHighlighted
                || IsVolumeImplied != isVolumeImplied;

            IsHighPrice = isHighPrice;
            IsLowPrice = isLowPrice;
            IsPriceHighlighted = isPriceHighlighted;
            IsVolumeImplied = isVolumeImplied;

            // This must run before isTradeStatusHighlighted so that the manager already reflects
            // whether a notification is needed now.
            updateTradeStatusHighlightingNotifications(isTradeSideHighlightingNeeded);

            bool isTradeStatusHighlighted = this.isTradeStatusHighlighted();
            // A flip of the trade-status highlight also counts as a change.
            updated = updated || IsTradeStatusHighlighted != isTradeStatusHighlighted;
            IsTradeStatusHighlighted = isTradeStatusHighlighted;

            return updated;
        }

        public override double? Value
        {
            // The numeric value is NormalizedPrice, while the high/low and highlight checks above
            // use DecimalPrice.
            get { return LastOutputData == null ? null : LastOutputData.Value.NormalizedPrice; }
        }

        protected override void UnsubscribeFromData()
        {
            base.UnsubscribeFromData();
            // Removes any trade-status notification for this cell and resets the tracked flag, so
            // a later update that needs highlighting adds the notification again.
            updateTradeStatusHighlightingNotifications(false);
        }

        private void updateTradeStatusHighlightingNotifications(bool isTradeSideHighlightingNeeded)
        {
            // Only transitions act on the manager; passing the same value twice in a row does
            // nothing.
            if (_isTradeSideHighlightingNeeded == isTradeSideHighlightingNeeded)
            {
                return;
            }

            _isTradeSideHighlightingNeeded = isTradeSideHighlightingNeeded;
            if (!_isTradeSideHighlightingNeeded)
            {
                _tradeStatusNotificationManager.RemoveNotification(this);
                return;
            }

            // A new TradeStatusNotificationState is created each time highlighting becomes needed.
            _tradeStatusNotificationManager.AddNotification(this, new TradeStatusNotificationState());
        }

        private bool isTradeStatusHighlighted()
        {
            TradeStatusNotificationState state;
            // Reads this cell's state from the manager. A null state counts as not highlighted;
            // otherwise the state decides whether to draw at the current moment.
            _tradeStatusNotificationManager.GetNotificationType(this, out state);
            return state != null && state.ToDrawNotificationAtCurrentMoment();
        }

        /// <summary>
        /// Explicit IMonitorCell implementation that forwards to the inherited HistogramValue.
        /// </summary>
        double? IMonitorCell.HistogramValue
        {
            get
            {
                return HistogramValue;
            }
        }

        /// <summary>
        /// Explicit IMonitorCell implementation that forwards to the inherited HeatmapValue.
        /// </summary>
        double? IMonitorCell.HeatmapValue
        {
            get
            {
                return HeatmapValue;
            }
        }
    }
}
