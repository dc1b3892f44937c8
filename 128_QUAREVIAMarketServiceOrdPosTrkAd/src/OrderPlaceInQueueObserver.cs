/*
 * Tracks the queue position of orders for one symbol and account, fed by an external
 * place-in-queue provider. Create builds the instance, and initialize asks the accessor for a
 * provider asynchronously. The provider arrives through SetProviderAsync, which sets a filter by
 * gateway account and symbol. Each OnPlaceInQueueUpdate then adds, replaces or removes an entry
 * keyed by order id, and the first update moves the state from Preparing to Available. The
 * dictionary is locked for every read and write, and Release hands the instance back through the
 * delegate supplied by its owner.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal sealed class OrderPlaceInQueueObserver : QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<IEnumerable<OrderPlaceInQueueData>>, IReleasable, IPlaceInQueueConsumer, IUnsubscribable
    {
        #region Fields

        private readonly IOptProviderAccessor _accessor;
        private ObserverState _state;
        private IPlaceInQueueProvider _provider;
        /// <summary>
        /// Used together with INVALID_DECIMAL_VALUE as the marker pair that tells
        /// OnPlaceInQueueUpdate to drop an order.
        /// </summary>
        private const int INVALID_VALUE = -1;
        private const decimal INVALID_DECIMAL_VALUE = decimal.MinValue;
        private readonly string _symbol;
        private readonly AccountId _accountId;
        private readonly Action<OrderPlaceInQueueObserver> _releaseMethod;
        /// <summary>
        /// Keyed by order id; the dictionary object itself serves as the lock for all access.
        /// </summary>
        private readonly Dictionary<string, OrderPlaceInQueueData> _orderPlaceInQueueData;

        #endregion

        #region Constructors

        private OrderPlaceInQueueObserver(
            IOptProviderAccessor accessor,
            string symbol,
            AccountId accountId,
            Action<OrderPlaceInQueueObserver> releaseMethod)
        {
            _accessor = accessor;
            _symbol = symbol;
            _accountId = accountId;
            _releaseMethod = releaseMethod;
            // Stays Preparing until the first update arrives or a failure sets Unavailable.
            _state = new ObserverState(ObserverStatus.Preparing, string.Empty);
            _orderPlaceInQueueData = new Dictionary<string, OrderPlaceInQueueData>();
        }

        #endregion

        #region Publics

        #region Events

        public event DataEventHandler<ObserverState> StateChanged;

        public event DataEventHandler<IEnumerable<OrderPlaceInQueueData>> LastChanged;

        #endregion

        #region IObserver<IEnumerable<OrderPlaceInQueueData>>

        /// <summary>
        /// Returns a copy of the values of the dictionary, taken under its lock, so later updates
        /// do not change what the caller enumerates.
        /// </summary>
        public IEnumerable<OrderPlaceInQueueData> GetLast()
        {
            lock (_orderPlaceInQueueData)
            {
                return new List<OrderPlaceInQueueData>(_orderPlaceInQueueData.Values);
            }
        }

        public ObserverState GetState()
        {
            return _state;
        }

        public void Release()
        {
            // In OrderPlaceInQueueProvider this delegate releases the instance's reference in the
            // observer cache.
            _releaseMethod(this);
        }

        #endregion

        #region IPlaceInQueueConsumer

        public void SetProviderAsync(IPlaceInQueueProvider provider, IPlaceInQueueConsumer consumer)
        {
            try
            {
                _provider = provider;
                // A null provider leaves no filter set and raises nothing; the empty string and 0
                // are passed to the provider as they are.
                _provider?.SetFilter(_accountId.GatewayAccountId, string.Empty, _symbol, 0);
            }
            catch (Exception e)
            {
                // On failure the subscription is dropped first, then the state becomes Unavailable
                // and stored entries are cleared.
                Unsubscribe();
                setUnavailableStatus("Failed to set provider.");
                Log.Error(e, "[OrderPlaceInQueueObserver] Method failed (Account Id: {0}, symbol: {1}).", _accountId, _symbol);
            }
        }

        public void OnPlaceInQueueUpdate(COMOrderUID orderUID, SPlaceInQueueData data, int vintage)
        {
            try
            {
                lock (_orderPlaceInQueueData)
                {
                    // Both markers must match: an update with LotsBefore of decimal.MinValue but
                    // OrdersBefore of 3 is stored, not removed.
                    if (data.LotsBefore == INVALID_DECIMAL_VALUE && data.OrdersBefore == INVALID_VALUE)
                    {
                        _orderPlaceInQueueData.Remove(orderUID.OrderID);
                    }
                    else
                    {
                        var updateData = new OrderPlaceInQueueData(orderUID.OrderID, data.Price, data.LotsBefore, data.OrdersBefore);
                        // The indexer overwrites an existing entry, so repeated updates for one
                        // order never throw.
                        _orderPlaceInQueueData[orderUID.OrderID] = updateData;
                    }
                }

                // The update that makes the observer Available raises only StateChanged;
                // LastChanged fires from the next update on. The state is read and replaced
                // outside the dictionary lock.
                if (_state.Status != ObserverStatus.Available)
                {
                    _state = new ObserverState(ObserverStatus.Available, "Data is ready to be observed.");
                    EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
                }
                else
                {
                    // GetLast passes a copy of the dictionary values, so handlers do not see
                    // later changes to it.
                    EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<IEnumerable<OrderPlaceInQueueData>>(GetLast()));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[OrderPlaceInQueueObserver] Failed to update place in queue.");
            }
        }

        #endregion

        #region IUnsubscribable

        public void Unsubscribe()
        {
            try
            {
                _accessor.Unsubscribe<IPlaceInQueueConsumer>(this);
                Log.Info("[OrderPlaceInQueueObserver] Instance with HashCode:{0} destroyed.", GetHashCode());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[OrderPlaceInQueueObserver] Unsubscribe failed.");
            }
            finally
            {
                // Runs even when the accessor call throws, so no provider reference survives an
                // unsubscribe.
                _provider = null;
            }
        }

        #endregion

        public static OrderPlaceInQueueObserver Create(
            IOptProviderAccessor accessor,
            string symbol,
            AccountId accountId,
            Action<OrderPlaceInQueueObserver> releaseMethod)
        {
            try
            {
                return initialize(new OrderPlaceInQueueObserver(accessor, symbol, accountId, releaseMethod), accessor);
            }
            catch (OrdPosTrkException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[OrderPlaceInQueueObserver] Failed to create an instance of order place in queue observer.");
                throw new OrdPosTrkException("[OrderPlaceInQueueObserver] Error happened during an place in queue observer instance creating.", ex);
            }
        }

        #endregion

        #region HelperRegion

        private void setUnavailableStatus(string reason)
        {
            lock (_orderPlaceInQueueData)
            {
                _orderPlaceInQueueData.Clear();
            }

            var previousStatus = _state.Status;
            _state = new ObserverState(ObserverStatus.Unavailable, reason);

            // Going from Available to Unavailable raises StateChanged; a second failure while
            // already Unavailable raises nothing, though the reason text is still replaced.
            if (previousStatus != _state.Status)
            {
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
            }
        }

        private static OrderPlaceInQueueObserver initialize(OrderPlaceInQueueObserver instance, IOptProviderAccessor accessor)
        {
            try
            {
                // Sets the state to Preparing before the provider request.
                instance._state = new ObserverState(ObserverStatus.Preparing, string.Empty);
                accessor.GetProviderAsync<IPlaceInQueueProvider, IPlaceInQueueConsumer>(instance);
                Log.Info("[OrderPlaceInQueueObserver.initialize] Instance with HashCode:{0} created.", instance.GetHashCode());
                return instance;
            }
            catch (Exception)
            {
                // Undoes any partial subscription before the exception reaches Create.
                instance.Unsubscribe();
                throw;
            }
        }

        #endregion
    }
}
