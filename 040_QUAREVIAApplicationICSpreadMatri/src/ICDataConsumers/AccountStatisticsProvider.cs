/*
 * Relays account statistics from an external statistics provider to handlers that subscribe per
 * contract or formula. Subscribe places a request on the provider and stores the returned request
 * id, the contract text and the handler together in _subscriptions. Results then arrive at once
 * for synchronous requests, or later through the Update, RequestCompleted and RequestFailed
 * callbacks, which find the handler by id. Each path that ends a request early (failure,
 * cancellation or an exception) hands the handler AccountStatisticsData.Unknown. The provider
 * reference is taken in the constructor and released in Dispose; after that, each interface method
 * throws ObjectDisposedException.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using SpreadMatrixLib;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    /// <summary>
    /// The class implements both sides of the exchange: IAccountStatisticsProvider for subscribers,
    /// and IMCAccountStatisticsConsumer so the provider can call back. The
    /// _provider.Subscribe(this) call in setProvider registers the callback side.
    /// </summary>
    public sealed class AccountStatisticsProvider : IAccountStatisticsProvider, IMCAccountStatisticsConsumer, IDisposable
    {
        /// <summary>
        /// Because _provider starts null, setProvider only takes the reference and subscribes here.
        /// A subscribe failure is reported rather than thrown, so construction still completes.
        /// </summary>
        public AccountStatisticsProvider(IMCAccountStatisticsProvider provider)
        {
            Log.Info("[AccountStatisticsProvider.Ctor] Start.");
            QUAREVIAUtils.VerifyArgumentNotNull(provider, "provider");

            setProvider(provider, false);
            Log.Info("[AccountStatisticsProvider.Ctor] Finish.");
        }

        /// <summary>
        /// Handles an update for an existing request. The raw SStatistic is converted and passed to
        /// the handler stored under requestId, and the subscription stays in place.
        /// </summary>
        void IMCAccountStatisticsConsumer.Update(int requestId, SStatistic statistic)
        {
            Log.Debug("[AccountStatisticsProvider.Update] Received update for request Id {0}.", requestId);
            checkDisposed();

            updateSubscriber(requestId, statistic);
        }

        /// <summary>
        /// The handler is looked up and told Unknown before the entry is removed. Reversing these
        /// two steps would leave no handler to notify.
        /// </summary>
        void IMCAccountStatisticsConsumer.RequestFailed(int requestId, string reason)
        {
            Log.Error("[AccountStatisticsProvider.RequestFailed] Request failed for request Id {0} with reason {1}.", requestId, reason);
            checkDisposed();

            updateSubscriber(requestId, AccountStatisticsData.Unknown);
            _subscriptions.RemoveById(requestId);
        }

        /// <summary>
        /// Signals that a value is ready; completeRequest pulls it with GetValue and delivers it.
        /// </summary>
        void IMCAccountStatisticsConsumer.RequestCompleted(int requestId)
        {
            Log.Info("[AccountStatisticsProvider.RequestCompleted] Request completed for request Id {0}.", requestId);
            checkDisposed();

            completeRequest(requestId);
        }

        /// <summary>
        /// Only one subscription per contract or formula is kept. An existing one is canceled
        /// first, which sends Unknown to the old handler, before the new request is placed.
        /// </summary>
        void IAccountStatisticsProvider.Subscribe(string contractOrFormula, EAccountStatisticsFilter level, DataEventHandler<AccountStatisticsData> dataReceivedHandler)
        {
            Log.Info("[AccountStatisticsProvider.Subscribe] Subscribing for {0} with level {1}.", contractOrFormula, level);
            checkDisposed();
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(contractOrFormula, "contractOrFormula");
            QUAREVIAUtils.VerifyArgumentNotNull(dataReceivedHandler, "dataReceivedHandler");

            if (_subscriptions.ContainsData(contractOrFormula))
            {
                int requestId = _subscriptions.GetIdByData(contractOrFormula);
                cancelRequest(requestId, contractOrFormula);
                Log.Info("[AccountStatisticsProvider.Subscribe] Request for {0} with request Id {1} is canceled.", contractOrFormula, requestId);
            }

            try
            {
                // The provider reports a placement failure by returning FAILED_REQUEST_ID rather
                // than throwing; statusMessage then holds the reason.
                _provider.PlaceRequest(contractOrFormula, level, out bool isSynchronous, out string statusMessage, out int requestId);
                if (requestId == FAILED_REQUEST_ID)
                {
                    Log.Error("[AccountStatisticsProvider.Subscribe] Could not subscribe for {0} with reason {1}.", contractOrFormula, statusMessage);
                    // A failed request is never stored, so the handler is called directly instead
                    // of through the id lookup.
                    updateSubscriber(dataReceivedHandler, AccountStatisticsData.Unknown);
                    return;
                }
                // The entry is stored before completeRequest runs, because completeRequest finds
                // the handler by id.
                _subscriptions.Add(requestId, contractOrFormula, dataReceivedHandler);

                if (isSynchronous)
                {
                    Log.Info("[AccountStatisticsProvider.Subscribe] Subscribed synchronously for {0} with request Id {1}.", contractOrFormula, requestId);
                    completeRequest(requestId);
                }
                else
                {
                    Log.Info("[AccountStatisticsProvider.Subscribe] Placed request for {0} with request Id {1}.", contractOrFormula, requestId);
                }
            }
            catch (Exception e)
            {
                // Any exception from placing or storing the request still leaves the caller with
                // an Unknown update before the error is reported.
                updateSubscriber(dataReceivedHandler, AccountStatisticsData.Unknown);
                ErrorHandlingUtils.HandleError(e, "[AccountStatisticsProvider.Subscribe] Subscription for {0} failed.", contractOrFormula);
            }
        }

        /// <summary>
        /// Cancels and removes the subscription for the contract, and the handler receives Unknown
        /// inside cancelRequest. Unsubscribing a contract that was never subscribed only logs a
        /// warning.
        /// </summary>
        void IAccountStatisticsProvider.Unsubscribe(string contractOrFormula)
        {
            Log.Info("[AccountStatisticsProvider.Unsubscribe] Unsubscribing {0}.", contractOrFormula);
            checkDisposed();
            QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(contractOrFormula, "contractOrFormula");

            if (_subscriptions.ContainsData(contractOrFormula))
            {
                cancelRequest(contractOrFormula);
            }
            else
            {
                Log.Warn("[AccountStatisticsProvider.Unsubscribe] Request to unsubscribe not subscribed contract {0}.", contractOrFormula);
            }
        }

        /// <summary>
        /// A second call only logs and returns. On the first call, setProvider(null, true) cancels
        /// every stored request, unregisters this consumer and releases the reference before the
        /// flag is set.
        /// </summary>
        public void Dispose()
        {
            Log.Info("[AccountStatisticsProvider.Dispose] Start.");
            if (_isDisposed)
            {
                Log.Warn("[AccountStatisticsProvider.Dispose] Finish. Already disposed.");
                return;
            }

            setProvider(null, true);
            _isDisposed = true;
            Log.Info("[AccountStatisticsProvider.Dispose] Finish.");
        }

        /// <summary>
        /// Passing the reference already held does nothing. When isDisposing is set and a provider
        /// is held, each stored request is canceled and this consumer is unregistered; errors there
        /// are reported, and the release still follows. A non-null provider is then wrapped with
        /// InitializeComReference and subscribed to.
        /// </summary>
        private void setProvider(IMCAccountStatisticsProvider provider, bool isDisposing)
        {
            if (_provider == provider)
            {
                return;
            }

            // This is true when a provider is held and a different non-null one is given. In that
            // case the old reference is released, an error is reported and the new provider is not
            // taken.
            bool isResettingProvider = (_provider != null) && (provider != null);
            if (isDisposing && (_provider != null))
            {
                try
                {
                    foreach (int requestId in _subscriptions.GetAllIds())
                    {
                        Log.Error("[AccountStatisticsProvider.setProvider] Canceling request for request Id {0}.", requestId);
                        cancelRequest(requestId, _subscriptions.GetDataById(requestId));
                    }
                    _provider.Unsubscribe(this);
                }
                catch (Exception e)
                {
                    ErrorHandlingUtils.HandleError(e, "[AccountStatisticsProvider.setProvider] Could not unsubscribe consumer.");
                }
            }
            // This line runs whether or not unregistering succeeded, so every call that gets past
            // the equality check drops the old reference.
            ICProvidersUtils.ReleaseCOMObject(ref _provider);
            if (isResettingProvider)
            {
                ErrorHandlingUtils.HandleError("[AccountStatisticsProvider.setProvider] This class does not support resetting provider.");
                return;
            }

            if (provider != null)
            {
                ICProvidersUtils.InitializeComReference(ref _provider, provider);
                try
                {
                    _provider.Subscribe(this);
                }
                catch (Exception e)
                {
                    ErrorHandlingUtils.HandleError(e, "[AccountStatisticsProvider.setProvider] Could not subscribe consumer.");
                }
            }
        }

        /// <summary>
        /// Reads the current value for requestId into a fresh SStatistic through GetValue and
        /// forwards it. If the read throws, the handler gets Unknown and the error names the
        /// contract stored for that id. The subscription is kept in both cases.
        /// </summary>
        private void completeRequest(int requestId)
        {
            SStatistic statistic = new SStatistic();
            try
            {
                _provider.GetValue(requestId, ref statistic);
                updateSubscriber(requestId, statistic);
            }
            catch (Exception e)
            {
                updateSubscriber(requestId, AccountStatisticsData.Unknown);
                ErrorHandlingUtils.HandleError(e, "[AccountStatisticsProvider.completeRequest] Failed to get value for {0} with request Id {1}.",
                      _subscriptions.GetDataById(requestId), requestId);
            }
        }

        /// <summary>
        /// Looks up the id for the contract text; its caller checks ContainsData first.
        /// </summary>
        private void cancelRequest(string contractOrFormula)
        {
            int requestId = _subscriptions.GetIdByData(contractOrFormula);
            cancelRequest(requestId, contractOrFormula);
        }

        /// <summary>
        /// The entry is removed in finally, so it goes away even when CancelRequest throws, but in
        /// that case the handler gets no Unknown update. The notify step comes before removal so
        /// the handler can still be found by id.
        /// </summary>
        private void cancelRequest(int requestId, string contractOrFormula)
        {
            try
            {
                _provider.CancelRequest(requestId);
                Log.Debug("[AccountStatisticsProvider.cancelRequest] Canceled request for {0} with request Id {1}.", contractOrFormula, requestId);
                updateSubscriber(requestId, AccountStatisticsData.Unknown);
            }
            catch (Exception e)
            {
                ErrorHandlingUtils.HandleError(e, "[AccountStatisticsProvider.cancelRequest] Could not cancel request for {0} with request Id {1}.",
                    contractOrFormula, requestId);
            }
            finally
            {
                _subscriptions.RemoveById(requestId);
            }
        }

        /// <summary>
        /// Maps the provider's flat SStatistic into the model types. The buy lots and prices form
        /// the buy WorkingOrdersData, the sell pair forms the sell one, and the seven open-position
        /// fields go to OrdersPositionData in constructor order.
        /// </summary>
        private void updateSubscriber(int requestId, SStatistic statistic)
        {
            Market.Model.SpreadMatrixContract.WorkingOrdersData buyOrdersData = new Market.Model.SpreadMatrixContract.WorkingOrdersData(statistic.workingOrdersBuyLots, statistic.buyOrderPrices);
            Market.Model.SpreadMatrixContract.WorkingOrdersData sellOrdersData = new Market.Model.SpreadMatrixContract.WorkingOrdersData(statistic.workingOrdersSellLots, statistic.sellOrderPrices);
            AccountStatisticsData data = new AccountStatisticsData(
                new Market.Model.SpreadMatrixContract.OrdersPositionData(
                    statistic.openPositionSize,
                    statistic.openPositionShortDescription,
                    statistic.openPositionDescriptionForTooltip,
                    statistic.openPositionTitleForTooltip,
                    statistic.outrightClearingPositionDescriptionForTooltip,
                    statistic.outrightClearingPositionTitleForTooltip,
                    statistic.manualPositionNoticeForTooltip),
                    buyOrdersData,
                    sellOrdersData);
            updateSubscriber(requestId, data);
        }

        /// <summary>
        /// Finds the stored handler by id through _subscriptions.
        /// </summary>
        private void updateSubscriber(int requestId, AccountStatisticsData data)
        {
            DataEventHandler<AccountStatisticsData> callback = _subscriptions.GetCallbackById(requestId);
            updateSubscriber(callback, data);
        }

        /// <summary>
        /// Wraps the data in DataEventArgs with this provider as the sender and raises it through
        /// EventsHelper.SafeInvoke.
        /// </summary>
        private void updateSubscriber(DataEventHandler<AccountStatisticsData> callback, AccountStatisticsData data)
        {
            EventsHelper.SafeInvoke(callback, this, new DataEventArgs<AccountStatisticsData>(data));
        }

        /// <summary>
        /// Called first by each interface method; Dispose and the constructor skip it.
        /// </summary>
        private void checkDisposed()
        {
            if(_isDisposed)
            {
                throw new ObjectDisposedException("AccountStatisticsProvider");
            }
        }

        private IMCAccountStatisticsProvider _provider;
        private bool _isDisposed;

        /// <summary>
        /// The request id that PlaceRequest returns when a request could not be placed.
        /// </summary>
        private const int FAILED_REQUEST_ID = -1;
        /// <summary>
        /// Links each request id to its contract text and back, and each id to its handler, because
        /// the provider's callbacks carry only the id.
        /// </summary>
        private readonly SubscriptionsCollection<int, string, DataEventHandler<AccountStatisticsData>> _subscriptions = new SubscriptionsCollection<int, string, DataEventHandler<AccountStatisticsData>>();

    }
}
