/*
 * Adapts an AccountStatisticsConsumer to the framework's IObserver contract, holding the latest
 * AccountOrderStatisticsData and an ObserverState. The state starts as NA with empty data. The
 * first statistics update switches it to Available and raises StateChanged, and later updates
 * raise LastChanged. A provider failure, a failed update or Unsubscribe switches it to Unavailable
 * and resets the data to Empty. Release passes the instance to the callback supplied by the
 * creator, while Unsubscribe detaches from the consumer and releases it.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal sealed class AccountStatisticsObserver : IObserver<AccountOrderStatisticsData>, IReleasable, IUnsubscribable
    {
        private readonly AccountStatisticsConsumer _consumer;
        /// <summary>
        /// Supplied by the creator; Release only invokes it, so what releasing does is decided by
        /// the owner.
        /// </summary>
        private readonly Action<AccountStatisticsObserver> _releaseMethod;
        private AccountOrderStatisticsData _last;
        private ObserverState _state;
        
        private AccountStatisticsObserver(AccountStatisticsConsumer consumer,
                                          Action<AccountStatisticsObserver> releaseMethod)
        {
            _consumer = consumer.EnsureArgumentNotNull("consumer");
            _releaseMethod = releaseMethod.EnsureArgumentNotNull("releaseMethod");
            _last = AccountOrderStatisticsData.Empty;
            _state = new ObserverState(ObserverStatus.NA, string.Empty);
        }

        public static AccountStatisticsObserver Create(IOptProviderAccessor accessor,
                                                       AccountProvider accountProvider,
                                                       IAstiEnablementsProvider astiEnablementsProvider,
                                                       OrderFilterData orderFilterData,
                                                       Action<AccountStatisticsObserver> releaseMethod)
        {
            AccountStatisticsObserver instance = null;
            try
            {
                var consumer = AccountStatisticsConsumer.Create(accessor, accountProvider, astiEnablementsProvider, orderFilterData);

                instance = new AccountStatisticsObserver(consumer, releaseMethod);

                consumer.SetProviderFailed += instance.onSetProviderFailed;
                consumer.AccountOrderStatisticsUpdated += instance.onAccountOrderStatisticsUpdated;

                Log.Info("[AccountStatisticsObserver] Instance with HashCode:{0} created.", instance.GetHashCode());
                return instance;
            }
            catch (OrdPosTrkException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // If the observer was already built, Unsubscribe detaches its handlers and
                // releases the consumer so the consumer is not left running; removing a handler
                // that was never added is harmless.
                if (instance != null)
                    instance.Unsubscribe();

                Log.Error(ex, "[AccountStatisticsObserver] Failed to create an instance.");
                throw new OrdPosTrkException("[AccountStatisticsObserver] Failed to create an instance.", ex);
            }
        }

        public ObserverState GetState()
        {
            return _state;
        }

        public AccountOrderStatisticsData GetLast()
        {
            return _last;
        }

        public event DataEventHandler<ObserverState> StateChanged;
        
        public event DataEventHandler<AccountOrderStatisticsData> LastChanged;

        public void Release()
        {
            _releaseMethod(this);
        }

        public void Unsubscribe()
        {
            try
            {
                // Handlers are removed before the consumer is released, so later consumer events
                // no longer reach this observer once it reports Unavailable.
                _consumer.SetProviderFailed -= onSetProviderFailed;
                _consumer.AccountOrderStatisticsUpdated -= onAccountOrderStatisticsUpdated;
                _consumer.Release();

                setUnavailableStatus("The instance was released.");

                Log.Info("[AccountStatisticsObserver.Unsubscribe] Instance with HashCode:{0} destroyed.",GetHashCode());
            }
            catch(Exception ex)
            {
                // A failed release still reports Unavailable, so owners do not keep treating the
                // data as live.
                setUnavailableStatus("Release failed.");
                Log.Error(ex, "[AccountStatisticsObserver] Release failed.");
            }
        }

        private void onSetProviderFailed(object sender, EventArgs e)
        {
            setUnavailableStatus("Failed to set order event provider.");
            Log.Error("[AccountStatisticsObserver] Failed to set order event provider.");
        }

        private void onAccountOrderStatisticsUpdated(object sender, DataEventArgs<AccountOrderStatisticsData> data)
        {
            try
            {
                _last = data.Data;

                // On the first update after creation or after an Unavailable state, listeners get
                // StateChanged rather than LastChanged and must call GetLast for the data;
                // LastChanged is raised only while the observer is already Available.
                if (_state.Status != ObserverStatus.Available)
                {
                    _state = new ObserverState(ObserverStatus.Available, "Data is ready to be observed.");
                    StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_state));
                }
                else
                {
                    LastChanged.SafeInvoke(this, new DataEventArgs<AccountOrderStatisticsData>(_last));
                }
            }
            catch (Exception ex)
            {
                // The data is cleared and Unavailable is reported before the exception is rethrown
                // to whoever raised the consumer's event.
                setUnavailableStatus("Failed to update order statistics.");
                throw OrdPosTrkUtil.CreateException(ex, "[AccountStatisticsObserver] Failed to update order statistics.");
            }
        }

        private void setUnavailableStatus(string reason)
        {
            // The data is always cleared, but StateChanged fires only when the status changes; a
            // second failure while already Unavailable stores its new reason without raising an
            // event.
            _last = AccountOrderStatisticsData.Empty;
            var oldStatus = _state.Status;
            _state = new ObserverState(ObserverStatus.Unavailable, reason);
            if (oldStatus != _state.Status)
                StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_state));
        }
    }
}
