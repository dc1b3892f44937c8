/*
 * Merges label subscriptions that share a symbol and subscription parameters into one symbol
 * subscription manager per SubscriptionId, while each caller gets its own UpdatableObserver.
 * Subscribe registers the observer with its manager and then asks that manager to update its
 * upstream subscription. Releasing an observer removes it and updates again, and a manager left
 * with no observers after an update is dropped from the map. While the suspend count is above
 * zero, updates are held in a set and replayed once the count returns to zero. Calls with the
 * price-scale signature skip aggregation and go straight to the wrapped provider.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;

namespace QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider
{
    public sealed class AggregatingLabelProvider : ILabelProvider
    {
        /// <summary>
        /// Two-way map, so a manager can be found by its SubscriptionId and, on removal, the id can
        /// be found again from the manager.
        /// </summary>
        private readonly DualMap<SubscriptionId, ISymbolSubscriptionManager> _symbolSubscriptionManagerMap;
        private readonly Dictionary<IUpdatableObserver, ISymbolSubscriptionManager> _observerToManagerMap;
        /// <summary>
        /// A set, so several adds and releases on one manager during a suspension produce a single
        /// UpdateSubscription call on resume.
        /// </summary>
        private readonly HashSet<ISymbolSubscriptionManager> _suspendedSubscriptionManagerCollection;

        private readonly ILabelProvider _labelProvider;
        private readonly ISymbolSubscriptionManagerFactory _symbolSubscriptionManagerFactory;

        /// <summary>
        /// Nesting depth of suspensions; ResumeSubscriptions never takes it below zero.
        /// </summary>
        private int _subscriptionSuspendCount;

        public AggregatingLabelProvider(ILabelProvider labelProvider)
            : this(labelProvider, new SymbolSubscriptionManagerFactory())
        {
        }

        internal AggregatingLabelProvider(
            ILabelProvider labelProvider,
            ISymbolSubscriptionManagerFactory symbolSubscriptionManagerFactory)
        {
            _labelProvider = labelProvider.EnsureArgumentNotNull("labelProvider");
            _symbolSubscriptionManagerFactory =
                symbolSubscriptionManagerFactory.EnsureArgumentNotNull("symbolSubscriptionManagerFactory");

            _symbolSubscriptionManagerMap = new DualMap<SubscriptionId, ISymbolSubscriptionManager>();
            _observerToManagerMap = new Dictionary<IUpdatableObserver, ISymbolSubscriptionManager>();
            _suspendedSubscriptionManagerCollection = new HashSet<ISymbolSubscriptionManager>();
        }

        public IObserver<TData> Subscribe<TData>(string legacySymbol,
            IList<string> labels,
            PriceScale priceScale,
            IDataMapper<TData> dataMapper,
            LabelSubscriptionParameters parameters)
        {
            Log.Error("[AggregatingLabelProvider.Subscribe] " +
                "Aggregating is not implemented for this signature (1), this method shouldn't be called.");

            // Forwarded unchanged, so these subscriptions get no manager and are not held back by
            // suspension here.
            return _labelProvider.Subscribe(legacySymbol, labels, priceScale, dataMapper, parameters);
        }

        public IObserver<TData> Subscribe<TData>(string legacySymbol,
            IList<LabelSubscriptionData> labels,
            IDataMapper<TData> dataMapper,
            LabelSubscriptionParameters parameters)
        {
            // Observers whose symbol and parameters give an equal SubscriptionId share the manager
            // created for the first of them.
            var subscriptionId = new SubscriptionId(legacySymbol, parameters);
            var manager = getOrCreateSubscriptionManager(subscriptionId);
            // releaseObserver is handed in as the release callback, which is how this observer
            // reaches the provider's bookkeeping.
            var updatableObserver = new UpdatableObserver<TData>(dataMapper, releaseObserver);

            _observerToManagerMap.Add(updatableObserver, manager);

            manager.Add(updatableObserver, labels);
            // While suspended, the manager is only queued, so the new observer gets no upstream
            // update until the count returns to zero.
            updateSubscription(manager, isSuspended());

            return updatableObserver;
        }

        #region ISessionComponentsManager members

        public void SuspendSubscriptions()
        {
            ++_subscriptionSuspendCount;
        }

        public void ResumeSubscriptions()
        {
            if (_subscriptionSuspendCount > 0)
            {
                --_subscriptionSuspendCount;
            }

            // Only the call that brings the count back to zero replays the queued managers; for
            // example, two suspends followed by one resume still return here.
            if (isSuspended())
            {
                return;
            }

            foreach (var manager in _suspendedSubscriptionManagerCollection)
            {
                updateSubscription(manager, isSuspended: false);
            }

            _suspendedSubscriptionManagerCollection.Clear();
        }

        #endregion

        #region Private helpers

        private ISymbolSubscriptionManager getOrCreateSubscriptionManager(SubscriptionId subscriptionId)
        {
            ISymbolSubscriptionManager manager;
            if (_symbolSubscriptionManagerMap.TryGetValue(subscriptionId, out manager))
            {
                return manager;
            }

            manager = _symbolSubscriptionManagerFactory.Create(subscriptionId, _labelProvider);

            Log.Debug(
                "[AggregatingLabelProvider.getOrCreateSubscriptionManager] Manager was created with subscriptionId: {0}.",
                subscriptionId);

            _symbolSubscriptionManagerMap.Add(subscriptionId, manager);

            return manager;
        }

        private void updateSubscription(ISymbolSubscriptionManager manager, bool isSuspended)
        {
            if (isSuspended)
            {
                _suspendedSubscriptionManagerCollection.Add(manager);
            }
            else
            {
                manager.UpdateSubscription();

                // Removal happens only on an unsuspended update, so a manager emptied during a
                // suspension stays in the map and is reused if the same SubscriptionId is
                // subscribed again before resume.
                if (manager.HasObservers == false)
                {
                    SubscriptionId subscriptionId = _symbolSubscriptionManagerMap.GetKey(manager);

                    _symbolSubscriptionManagerMap.Remove(subscriptionId);

                    Log.Debug(
                        "[AggregatingLabelProvider.getOrCreateSubscriptionManager] Manager was removed with subscriptionId: {0}.",
                        subscriptionId);
                }
            }
        }

        private void releaseObserver(IUpdatableObserver observer)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(observer, "observer");

            ISymbolSubscriptionManager manager;
            // An unknown observer, such as one released a second time, is logged and otherwise
            // ignored.
            if (!_observerToManagerMap.TryGetValue(observer, out manager))
            {
                Log.Error(
                    "[AggregatingLabelProvider.releaseObserver] Trying to release observer that doesn't exist, subscriptionId: {0}.");

                return;
            }

            _observerToManagerMap.Remove(observer);
            manager.Remove(observer);

            updateSubscription(manager, isSuspended());
        }

        private bool isSuspended()
        {
            return _subscriptionSuspendCount != 0;
        }

        #endregion
    }
}
