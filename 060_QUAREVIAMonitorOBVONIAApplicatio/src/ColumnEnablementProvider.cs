/*
 * Decides whether each monitor column type may be shown by combining four boolean enablement
 * observers from the enablement manager with a spreadsheet-trader flag that the owner sets. The
 * constructor subscribes to all four observers and routes every status or value change into the
 * single EnablementChanged event, so listeners must query IsEnabled again. IsEnabled may be called
 * only once IsEnablementReady is true, which means every observer reports Success. Dispose
 * detaches the handlers and releases the observers.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal sealed class ColumnEnablementProvider : IColumnEnablementProvider, IDisposable
    {
        /// <summary>
        /// Doubles as the disposed marker: Dispose nulls it, and a non-null value means the
        /// observer handlers are still attached.
        /// </summary>
        private IEnablementManager _enablementManager;
        /// <summary>
        /// Starts false; when true, trading-action column types skip the NonSst spreadsheet order
        /// placement check in IsEnabled.
        /// </summary>
        private bool _isSpreadsheetTrader;
        private readonly IObserver<bool> _labelInMonitorEnablementObserver;
        private readonly IObserver<bool> _tradingInMonitorEnablementObserver;
        private readonly IObserver<bool> _orderPlacementFromNonSstSpreadsheetEnablementObserver;
        private readonly IObserver<bool> _orderPlaceInQueueEnablementObserver;
        public event EventHandler<EventArgs> EnablementChanged;
        public ColumnEnablementProvider(IEnablementManager enablementManager)
        {
            _enablementManager = QUAREVIAUtils.EnsureArgumentNotNull(enablementManager, "enablementManager");
            _isSpreadsheetTrader = false;
            _labelInMonitorEnablementObserver = _enablementManager.SubscribeForLabelInMonitorEnablement();
            _tradingInMonitorEnablementObserver = _enablementManager.SubscribeForTradingInMonitorEnablement();
            _orderPlacementFromNonSstSpreadsheetEnablementObserver = _enablementManager.SubscribeForOrderPlacementFromNonSstSpreadsheetEnablement();
            _orderPlaceInQueueEnablementObserver = _enablementManager.SubscribeForOrderPlaceInQueueEnablement();
            // Both events are hooked on each observer because readiness depends on the status and
            // enablement depends on the last value; without either, listeners would miss one kind
            // of change.
            _labelInMonitorEnablementObserver.StateChanged += onObserverChanged;
            _labelInMonitorEnablementObserver.LastChanged += onObserverChanged;
            _tradingInMonitorEnablementObserver.StateChanged += onObserverChanged;
            _tradingInMonitorEnablementObserver.LastChanged += onObserverChanged;
            _orderPlacementFromNonSstSpreadsheetEnablementObserver.StateChanged += onObserverChanged;
            _orderPlacementFromNonSstSpreadsheetEnablementObserver.LastChanged += onObserverChanged;
            _orderPlaceInQueueEnablementObserver.StateChanged += onObserverChanged;
            _orderPlaceInQueueEnablementObserver.LastChanged += onObserverChanged;
        }
        bool IColumnEnablementProvider.IsEnablementReady
        {
            get { return isEnablementReady(); }
        }
        bool IColumnEnablementProvider.IsEnabled(ColumnTypeId typeId)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(typeId, "typeId");
            // Without this check, isEnabled would report false for observers that have not
            // delivered yet, and allowed columns would look disabled.
            QUAREVIAUtils.Verify(isEnablementReady(), "Cannot request enabled state until enablement provider is ready.");
            ColumnType columnType = typeId.ColumnType;
            switch (columnType)
            {
                case ColumnType.DataLabelColumn:
                {
                    // The price and price NC labels are enabled regardless of the label
                    // enablement; every other data label column follows that observer.
                    return typeId.Equals(ColumnTypeId.PRICE_LABEL_TYPE_ID) ||
                           typeId.Equals(ColumnTypeId.PRICE_NC_LABEL_TYPE_ID) ||
                           isEnabled(_labelInMonitorEnablementObserver);
                }
                case ColumnType.TradingColumn:
                {
                    TradingEntityType entityType = typeId.GetColumnKey<TradingEntityType>();
                    // Three conditions must all hold. First, the user is a spreadsheet trader,
                    // NonSst spreadsheet placement is enabled, or the type is not a trading
                    // action. Second, trading in monitor is enabled. Third, the two place-in-queue
                    // types also need place-in-queue enablement. For example, OrderPlaceInQueue
                    // with trading enabled but place-in-queue disabled gives true && true &&
                    // (false || false) = false. OcoPrimaryOrdAggOrderActions for a non-spreadsheet
                    // trader with NonSst placement disabled is false whatever the other observers
                    // report.
                    return (_isSpreadsheetTrader || isEnabled(_orderPlacementFromNonSstSpreadsheetEnablementObserver) || !isOfTradingActionType(entityType)) &&
                           isEnabled(_tradingInMonitorEnablementObserver) &&
                           (((entityType != TradingEntityType.OrderPlaceInQueue) &&
                             (entityType != TradingEntityType.OrderReadyToPlaceInQueue)) ||
                            isEnabled(_orderPlaceInQueueEnablementObserver));
                }
                case ColumnType.INTRADAY_CHART:
                case ColumnType.UserValueColumn:
                    // No enablement for these controlled columns yet (a user value column is the
                    // user's own text, 087's comment column).
                    return true;
                // Any other column type fails the verification; false is returned if execution
                // continues past it.
                default:
                    QUAREVIAUtils.Verify(false, "Not supported column type {0} is provided.", columnType);
                    return false;
            }
        }
        public void Dispose()
        {
            // A second Dispose finds the manager null and does nothing, so the observers are
            // unhooked and released only once.
            if (_enablementManager != null)
            {
                _labelInMonitorEnablementObserver.StateChanged -= onObserverChanged;
                _labelInMonitorEnablementObserver.LastChanged -= onObserverChanged;
                _tradingInMonitorEnablementObserver.StateChanged -= onObserverChanged;
                _tradingInMonitorEnablementObserver.LastChanged -= onObserverChanged;
                _orderPlacementFromNonSstSpreadsheetEnablementObserver.StateChanged -= onObserverChanged;
                _orderPlacementFromNonSstSpreadsheetEnablementObserver.LastChanged -= onObserverChanged;
                _orderPlaceInQueueEnablementObserver.StateChanged -= onObserverChanged;
                _orderPlaceInQueueEnablementObserver.LastChanged -= onObserverChanged;
                // Handlers are removed first, so the released observers no longer hold this
                // provider's handler.
                _labelInMonitorEnablementObserver.Release();
                _tradingInMonitorEnablementObserver.Release();
                _orderPlacementFromNonSstSpreadsheetEnablementObserver.Release();
                _orderPlaceInQueueEnablementObserver.Release();
                _enablementManager = null;
            }
        }
        /// <summary>
        /// Raises no EnablementChanged, so listeners see the new flag only on their next IsEnabled
        /// call.
        /// </summary>
        public void SetIsSpreadsheetTrader(bool isSpreadsheetTrader)
        {
            _isSpreadsheetTrader = isSpreadsheetTrader;
        }
        private void onObserverChanged(object sender, EventArgs e)
        {
            raiseEnablementChanged();
        }
        private void raiseEnablementChanged()
        {
            EventsHelper.InvokeEventHandler(EnablementChanged, this, EventArgs.Empty);
        }
        /// <summary>
        /// Ready only when all four observers report Success; a single observer in any other status
        /// keeps the whole provider not ready.
        /// </summary>
        private bool isEnablementReady()
        {
            return isDataAvailable(_labelInMonitorEnablementObserver) && isDataAvailable(_tradingInMonitorEnablementObserver) &&
                   isDataAvailable(_orderPlacementFromNonSstSpreadsheetEnablementObserver) &&
                   isDataAvailable(_orderPlaceInQueueEnablementObserver);
        }
        private static bool isDataAvailable(IObserver<bool> observer)
        {
            return observer.GetState().Status == ObserverStatus.Success;
        }
        /// <summary>
        /// A false value and an unavailable state both read as disabled.
        /// </summary>
        private static bool isEnabled(IObserver<bool> observer)
        {
            return isDataAvailable(observer) && observer.GetLast();
        }
        /// <summary>
        /// Lists the entity types that IsEnabled gates on NonSst spreadsheet order placement; any
        /// type not listed passes that part of the check.
        /// </summary>
        private static bool isOfTradingActionType(TradingEntityType tradingEntityType)
        {
            return tradingEntityType == TradingEntityType.OcoPrimaryLodSlOrdAggOrderVisual ||
                   tradingEntityType == TradingEntityType.OcoPrimaryLodSlOrdAggOrderActions ||
                   tradingEntityType == TradingEntityType.OcoPrimarySlOrdLodAggOrderVisual ||
                   tradingEntityType == TradingEntityType.OcoPrimarySlOrdLodAggOrderActions ||
                   tradingEntityType == TradingEntityType.OcoPrimaryOrdAggOrderVisual ||
                   tradingEntityType == TradingEntityType.OcoPrimaryOrdAggOrderActions ||
                   tradingEntityType == TradingEntityType.OcoPrimaryOrdPlOrdTpOrdAggOrderVisual ||
                   tradingEntityType == TradingEntityType.OcoPrimaryOrdPlOrdTpOrdAggOrderActions ||
                   tradingEntityType == TradingEntityType.OcoPrimaryOrdPlOrdTpOrdSlOrdAggOrderVisual;
        }
    }
}
