/*
 * Observes current trading day changes for a fixed set of accounts, reporting the last account
 * whose day changed together with an observer state. Create builds it in Pending and asks the
 * accessor for the day-change provider asynchronously, with the instance as consumer.
 * SetProviderAsync receives a provider and narrows it with a filter of the accounts' gateway IDs.
 * Each OnCurrentDayChange call records the account and either turns the state Available, on the
 * first event, or raises LastChanged. Unsubscribe detaches the consumer from the accessor and
 * forgets the provider, while Release defers to the owner's delegate.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    ///     Provides ability to observe a current trading day change.
    /// </summary>
    internal sealed class CurrentTradingDayChangeObserver : IObserver<AccountId>, ICurrentDayChangeConsumer, IUnsubscribable
    {
        #region Public events

        /// <summary>
        ///     Occurs when state is changed.
        /// </summary>
        public event DataEventHandler<ObserverState> StateChanged;

        /// <summary>
        ///     Occurs when last account ID is changed.
        /// </summary>
        public event DataEventHandler<AccountId> LastChanged;

        #endregion // Public events

        /// <summary>
        ///     Gets last account ID to be observed.
        /// </summary>
        public AccountId GetLast()
        {
            return _lastAccountId;
        }

        /// <summary>
        ///     Gets the observer state.
        /// </summary>
        public ObserverState GetState()
        {
            return _state;
        }

        /// <summary>
        ///     Releases component.
        /// </summary>
        public void Release()
        {
            // Only forwards this instance to the owner-supplied delegate; detaching happens in
            // Unsubscribe.
            _releaseMethod(this);
        }

        /// <summary>
        ///     Sets provider.
        /// </summary>
        /// <param name="provider">Provider of current day change.</param>
        /// <param name="consumer">Consumer of current day change.</param>
        public void SetProviderAsync(ICurrentDayChangeProvider provider, ICurrentDayChangeConsumer consumer)
        {
            try
            {
                // Stored before the null check, so a null provider clears any earlier one and
                // leaves the state as it was.
                _provider = provider;
                if (_provider == null)
                    return;

                _accountIds.VerifyArgumentNotNull("accountIds");
                // Builds the filter from the gateway ID of each observed account; for example,
                // accounts with gateway IDs 7 and 9 give the array {7, 9}.
                var gwAccountIds = new List<int>();
                foreach (var accountId in _accountIds)
                {
                    gwAccountIds.Add(accountId.GatewayAccountId);
                }

                _provider.SetFilter(gwAccountIds.ToArray(), 0);
            }
            catch (Exception ex)
            {
                // A failure is not rethrown: the consumer is detached, the state becomes
                // Unavailable (with StateChanged raised if it changed), and the error is logged
                // with the account IDs.
                Unsubscribe();
                setUnavailableStatus("Failed to set provider.");

                Log.Error(ex, "[CurrentTradingDayChangeObserver] Method failed (Account Ids: {0}).", _accountIds.EnumerableToString());
            }
        }

        /// <summary>
        ///     Processes new current day change event.
        /// </summary>
        /// <param name="i_gwAccountId">Gw account ID.</param>
        /// <param name="vintage">Vintage.</param>
        public void OnCurrentDayChange(int i_gwAccountId, int vintage)
        {
            try
            {
                // The account is recorded before any event fires, so handlers reading GetLast see
                // the new value.
                _lastAccountId = new AccountId(i_gwAccountId);
                // The first event while Pending or Unavailable only announces the Available state
                // and does not also raise LastChanged. For example, events for accounts 7 then 9
                // give StateChanged with GetLast returning 7, then LastChanged carrying 9.
                if (_state.Status != ObserverStatus.Available)
                {
                    _state = new ObserverState(ObserverStatus.Available, "Data is ready to be observed.");
                    EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
                }
                else
                {
                    EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<AccountId>(GetLast()));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not passed back to the calling provider.
                Log.Error(ex, "[CurrentTradingDayChangeObserver] Failed to update account ID for current trading day change observer.");
            }
        }

        /// <summary>
        ///     Unsubscribes from the observer.
        /// </summary>
        public void Unsubscribe()
        {
            try
            {
                // Unsubscribe itself does not change the state or last account; only the failure
                // path in SetProviderAsync also marks the observer Unavailable.
                _accessor.Unsubscribe<ICurrentDayChangeConsumer>(this);

                Log.Info("[CurrentTradingDayChangeObserver] Instance with HashCode:{0} destroyed.",
                    this.GetHashCode());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[CurrentTradingDayChangeObserver] Unsubscribe failed.");
            }
            finally
            {
                // Cleared whether or not detaching succeeded.
                _provider = null;
            }
        }

        /// <summary>
        ///     Factory method. Creates an instance of CurrentTradingDayChangeObserver.
        /// </summary>
        /// <param name="accessor">Instance of OptProviderAccessor.</param>
        /// <param name="accountIds">Account IDs to be observed.</param>
        /// <param name="releaseMethod">This method will be invoked when instance must be destroyed.</param>
        public static CurrentTradingDayChangeObserver Create(IOptProviderAccessor accessor, IEnumerable<AccountId> accountIds, Action<CurrentTradingDayChangeObserver> releaseMethod)
        {
            try
            {
                var instance = new CurrentTradingDayChangeObserver(accessor, accountIds, releaseMethod);

                return initialize(instance, accessor);
            }
            catch (OrdPosTrkException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[CurrentTradingDayChangeObserver] Failed to create an instance of current trading day change observer.");
                throw new OrdPosTrkException("[CurrentTradingDayChangeObserver] Error happened during a current trading day change observer instance creating.", ex);
            }
        }

        private void setUnavailableStatus(string reason)
        {
            var prevState = _state.Status;
            _state = new ObserverState(ObserverStatus.Unavailable, reason);
            // The last account resets to the empty account ID, the same value the constructor
            // starts with.
            _lastAccountId = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.AccountData.Empty.AccountId;

            if (prevState != _state.Status)
            {
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
            }
        }

        private static CurrentTradingDayChangeObserver
            initialize(CurrentTradingDayChangeObserver instance, IOptProviderAccessor accessor)
        {
            try
            {
                // Only requests the provider; the instance is returned still Pending, and its
                // state changes only when day-change events or failures arrive.
                accessor.GetProviderAsync<ICurrentDayChangeProvider, ICurrentDayChangeConsumer>(instance);

                Log.Info("[CurrentTradingDayChangeObserver.initialize] Instance with HashCode:{0} created.",
                    instance.GetHashCode());
                        
                return instance;
            }
            catch (Exception)
            {
                // If the request throws, the consumer is detached before the error reaches Create.
                instance.Unsubscribe();
                throw;
            }
        }

        #region Private constructors

        private CurrentTradingDayChangeObserver(IOptProviderAccessor accessor, IEnumerable<AccountId> accountIds, Action<CurrentTradingDayChangeObserver> releaseMethod)
        {
            // The account set is required and its reference is kept; SetProviderAsync enumerates
            // it when a provider arrives.
            accountIds.VerifyArgumentNotNull(nameof(accountIds));

            _accessor = accessor;
            _accountIds = accountIds;
            _releaseMethod = releaseMethod;
            _state = new ObserverState(ObserverStatus.Pending, string.Empty);
            _lastAccountId = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.AccountData.Empty.AccountId;
        }

        #endregion // Private constructors

        #region Private fields

        private AccountId _lastAccountId;
        private readonly IOptProviderAccessor _accessor;
        private ObserverState _state;
        private ICurrentDayChangeProvider _provider;
        private readonly IEnumerable<AccountId> _accountIds;
        private readonly Action<CurrentTradingDayChangeObserver> _releaseMethod;

        #endregion // Private fields
    }
}
