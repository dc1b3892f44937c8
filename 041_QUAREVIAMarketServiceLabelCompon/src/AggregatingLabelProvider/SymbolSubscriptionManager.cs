/*
 * Keeps a single label subscription for one symbol and parameter set on behalf of many observers,
 * each of which wants its own subset of labels. Add and Remove only change the ObserverMapper.
 * UpdateSubscription then makes the subscription match: it unsubscribes when nothing is left,
 * keeps the subscription while the label cookie is unchanged, and otherwise subscribes with the
 * full label list, directly the first time and through ResubscribeDelayed after that. State and
 * row events from the wrapped observer go out to each mapped observer through that observer's own
 * DataRowProxy. The proxy is built from the observer's label indices. The map of observers is
 * rebuilt only in updateMaps.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;

namespace QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider
{
    /// <summary>
    /// Provides management of symbol subscription based on _updatableObserver Id.
    /// </summary>
    internal sealed class SymbolSubscriptionManager : ISymbolSubscriptionManager
    {
        private readonly SubscriptionId _subscriptionId;
        private readonly ILabelProvider _labelprovider;

        /// <summary>
        /// Passes the aggregated row through unchanged; its Empty is null.
        /// </summary>
        private readonly IDataMapper<IDataRow> _rowDataMapper = new RowDataMapper();
        private readonly ObserverMapper _updatableObserversMapper;

        private ResubscribableObserver<IDataRow> _observer;
        /// <summary>
        /// The observers that receive events. updateMaps replaces this map as a whole, so it can
        /// lag behind the mapper until the next rebuild.
        /// </summary>
        private Dictionary<IUpdatableObserver, DataRowProxy> _updatableObserverToDataRowMap;
        // Some observers failed to set last value c.f. ATP-9830. This collection is used to reduce lot of insignificant logging
        private readonly HashSet<IUpdatableObserver> _failedToSetLastObserverCollection;
        /// <summary>
        /// Cookie of the label set that the current subscription was requested with; it is compared
        /// with the mapper's cookie to detect label changes.
        /// </summary>
        private Guid _labelCollectionCookie;

        public SymbolSubscriptionManager(SubscriptionId subscriptionId, ILabelProvider labelprovider)
        {
            _subscriptionId = subscriptionId.EnsureArgumentNotNull(nameof(subscriptionId));
            _labelprovider = labelprovider.EnsureArgumentNotNull(nameof(labelprovider));

            _updatableObserversMapper = new ObserverMapper();
            _updatableObserverToDataRowMap = new Dictionary<IUpdatableObserver, DataRowProxy>();

            _failedToSetLastObserverCollection = new HashSet<IUpdatableObserver>();
            _labelCollectionCookie = _updatableObserversMapper.LabelCollectionCookie;
        }

        /// <summary>
        /// Only records the labels; nothing is subscribed or delivered until UpdateSubscription
        /// runs.
        /// </summary>
        public void Add(IUpdatableObserver observer, IList<LabelSubscriptionData> labels)
        {
            _updatableObserversMapper.Add(observer, labels);
        }

        public void Remove(IUpdatableObserver observer)
        {
            _updatableObserversMapper.Remove(observer);
            // Forgetting past failures here means a failure after the observer is added again is
            // logged again.
            _failedToSetLastObserverCollection.Remove(observer);
        }

        public bool HasObservers => !_updatableObserversMapper.IsEmpty;

        public void UpdateSubscription()
        {
            if (_updatableObserversMapper.IsEmpty)
            {
                unsubscribe();
                return;
            }

            // With the labels unchanged the subscription is kept; observers added or removed in
            // the meantime are taken into the map and given the current data.
            if (_observer != null && !isLabelCollectionsAreDifferent())
            {
                updateMaps();
                updateObservers();
                return;
            }

            // Requests every label of every observer; a label's position in this list is the index
            // stored for it in each observer's array.
            Framework.Domain.DataContract.Observers.IObserver<IDataRow> newObserver =
                _labelprovider.Subscribe(_subscriptionId.Symbol, _updatableObserversMapper.Labels, _rowDataMapper,
                    _subscriptionId.SubscriptionParameters);

            if (_observer == null)
            {
                // The cookie is taken before subscribe, so it matches the labels just requested.
                _labelCollectionCookie = _updatableObserversMapper.LabelCollectionCookie;
                subscribe(newObserver);
                return;
            }

            if (isLabelCollectionsAreDifferent())
            {
                _labelCollectionCookie = _updatableObserversMapper.LabelCollectionCookie;
                // The maps are not rebuilt here; onResubscribed rebuilds them when the wrapper
                // switches to the new observer.
                _observer.ResubscribeDelayed(newObserver);
            }
        }

        /// <summary>
        /// A Guid comparison stands in for comparing the label lists item by item.
        /// </summary>
        private bool isLabelCollectionsAreDifferent()
        {
            return !_labelCollectionCookie.Equals(_updatableObserversMapper.LabelCollectionCookie);
        }

        private void subscribe(Framework.Domain.DataContract.Observers.IObserver<IDataRow> observer)
        {
            _observer = ResubscribableObserver<IDataRow>.Create(observer);
            _observer.Resubscribed += onResubscribed;
            _observer.StateChanged += onStateChanged;
            _observer.LastChanged += onLastChanged;

            updateMaps();
            updateObservers();
        }

        private void updateObservers()
        {
            // An available subscription is pushed as a last value, which also moves each observer
            // to Available; otherwise only the state is passed on.
            if (_observer.GetState().Status == ObserverStatus.Available)
            {
                Log.Debug("[SymbolSubscriptionManager.subscribe] data available, subscriptionId: {0}.",
                    _subscriptionId.ToString());
                setLast(_observer.GetLast());
                return;
            }

            setState(_observer.GetState());
        }

        private void unsubscribe()
        {
            if (_observer != null)
            {
                _observer.Unsubscribe();
                _observer.Resubscribed -= onResubscribed;
                _observer.StateChanged -= onStateChanged;
                _observer.LastChanged -= onLastChanged;

                // Clearing the field makes the next UpdateSubscription subscribe afresh instead of
                // resubscribing.
                _observer = null;
            }

            Log.Info("[SymbolSubscriptionManager.unsubscribe] Observer with subscriptionId: {0} was released.",
                _subscriptionId);
        }

        private void updateMaps()
        {
            // A new dictionary is assigned rather than the old one edited, so observers removed
            // from the mapper stop getting updates.
            _updatableObserverToDataRowMap =
                new Dictionary<IUpdatableObserver, DataRowProxy>(_updatableObserversMapper.ObserversCount);

            foreach (var indexCollectionEntry in _updatableObserversMapper.GetObserverToIndicesMap())
                _updatableObserverToDataRowMap.Add(indexCollectionEntry.Key,
                    new DataRowProxy(indexCollectionEntry.Value));
        }

        private void onResubscribed(object sender, EventArgs e)
        {
            updateMaps();
            Log.Info("[SymbolSubscriptionManager.onResubscribed] Resubscribed with subscriptionId: {0}.",
                _subscriptionId.ToString());
        }

        private void onStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // Available goes out as SetLast with the current row, not as SetState, because
            // UpdatableObserver.SetState clears its value on a status change.
            if (e.Data.Status == ObserverStatus.Available)
                setLast(_observer.GetLast());
            else
                setState(e.Data);
        }

        private void onLastChanged(object sender, DataEventArgs<IDataRow> e)
        {
            // Row updates that arrive while the subscription is not Available are dropped.
            if (_observer.GetState().Status != ObserverStatus.Available)
                return;

            setLast(e.Data);
        }

        private void setState(ObserverState observerState)
        {
            foreach (var updatableObserver in _updatableObserverToDataRowMap)
                updatableObserver.Key.SetState(observerState);
        }

        private void setLast(IDataRow dataRow)
        {
            foreach (var observerEntry in _updatableObserverToDataRowMap)
            {
                var observer = observerEntry.Key;
                var proxy = observerEntry.Value;
                try
                {
                    // A null row becomes an exception, so it takes the same per-observer failure
                    // path.
                    QUAREVIAUtils.Verify(dataRow != null, "dataRow is null");
                    proxy.SetDataRow(dataRow);
                    observer.SetLast(proxy);
                    _failedToSetLastObserverCollection.Remove(observer);
                }
                catch (Exception e)
                {
                    // Only the failing observer loses its value; the loop goes on, so the
                    // remaining observers still get the row.
                    observer.ResetLast();
                    // Only the first failure in a row is logged; a later success removes the
                    // observer from the set, so its next failure is logged again.
                    if (_failedToSetLastObserverCollection.Contains(observer))
                        continue;

                    Log.Error(e, "[SymbolSubscriptionManager.setLast] Failed to set data. SubscriptionId:{0}, DataRowProxy:{1}.", _subscriptionId, proxy);
                    _failedToSetLastObserverCollection.Add(observer);
                }
            }
        }
    }
}
