/*
 * Turns one symbol's tick size info into a list of TickSizeData and raises state and change events
 * for it. Create builds the instance and subscribes to the tick size info provider. When that
 * observer reports data, a list whose first entry is not month dependent is published as is. A
 * month dependent list instead switches to the scale provider's TickSize column, and each scale
 * value is published as a list of at most one entry. The info subscription is released once it
 * reports data or becomes unavailable. The scale subscription stays until it fails or Unsubscribe
 * runs, and every handler rewrites _state and _last, which GetState and GetLast return.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using QUAREVIA.Framework.Domain.Data.TimeSeries;

namespace QUAREVIA.Market.Service.TradingComponents.TickSizeProvider
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal sealed class TickSizeObserver : IObserver<IEnumerable<TickSizeData>>, IUnsubscribable
    {
        private const string SCALE_PROVIDER_REQUEST_TICK_SIZE_COLUMN = "TickSize";

        /// <summary>
        /// A single mapper instance, shared by every observer, is passed to each scale
        /// subscription.
        /// </summary>
        private static readonly PriceScaleTickSizeDataMapper _dataMapper = new PriceScaleTickSizeDataMapper();

        private readonly ITickSizeInfoProvider _tickSizeInfoProvider;
        /// <summary>
        /// Set only while waiting for the one-off tick size info answer; null once that
        /// subscription is released.
        /// </summary>
        private IObserver<ISeries<TickSizeData>> _tickSizeInfoObserver;

        private readonly IScaleProvider _scaleProvider;
        /// <summary>
        /// Set only for month dependent tick sizes; it is null before subscribing and after
        /// release, which both unsubscribe helpers check.
        /// </summary>
        private IObserver<double> _scaleTickSizeObserver;

        private readonly string _fullSymbol;

        private ObserverState _state;
        /// <summary>
        /// Null until data is available and again after any state that is not DataAvailable; on the
        /// scale path it holds zero or one entries.
        /// </summary>
        private IEnumerable<TickSizeData> _last;

        /// <summary>
        /// Supplied by the owner; Release hands this instance to it rather than unsubscribing
        /// directly.
        /// </summary>
        private readonly Action<TickSizeObserver> _releaseMethod;

        public event DataEventHandler<ObserverState> StateChanged;

        public event DataEventHandler<IEnumerable<TickSizeData>> LastChanged;

        private TickSizeObserver(ITickSizeInfoProvider tickSizeInfoProvider, IScaleProvider scaleProvider, string fullSymbol, Action<TickSizeObserver> releaseMethod)
        {
            _tickSizeInfoProvider = tickSizeInfoProvider.EnsureArgumentNotNull("tickSizeInfoProvider");
            _scaleProvider = scaleProvider.EnsureArgumentNotNull("scaleProvider");
            _fullSymbol = fullSymbol.EnsureArgumentNotNullOrEmpty("fullSymbol");
            _releaseMethod = releaseMethod.EnsureArgumentNotNull("releaseMethod");

            // Starts as DataUnavailable with an empty message until Create subscribes.
            _state = new ObserverState(ObserverStatus.DataUnavailable, string.Empty);
            _last = null;
        }

        public void Release()
        {
            _releaseMethod(this);
        }

        public ObserverState GetState()
        {
            return _state;
        }

        public IEnumerable<TickSizeData> GetLast()
        {
            return _last;
        }

        public void Unsubscribe()
        {
            // Both helpers return early on null, so Unsubscribe can run after either subscription
            // has already been released.
            unsubscribeTickSizeInfoObserver();
            unsubscribeScaleTickSizeObserver();

            _state = new ObserverState(ObserverStatus.DataUnavailable, "Observer released");

            Log.Info("[TickSizeObserver.Unsubscribe] Instance with HashCode:{0} destroyed.", GetHashCode());
        }

        public static TickSizeObserver Create(ITickSizeInfoProvider tickSizeInfoProvider, IScaleProvider scaleProvider, string fullSymbol, Action<TickSizeObserver> releaseMethod)
        {
            var observer = new TickSizeObserver(tickSizeInfoProvider, scaleProvider, fullSymbol, releaseMethod);

            // The handler may already run inside this call, so the returned instance can already
            // hold data or a scale subscription.
            observer.subscribeTickSizeInfoObserver();

            Log.Info("[TickSizeObserver.Create] Instance with HashCode:{0} created. Symbol: {1}.", observer.GetHashCode(), observer._fullSymbol);
            return observer;
        }

        private void subscribeTickSizeInfoObserver()
        {
            _tickSizeInfoObserver = _tickSizeInfoProvider.Subscribe(_fullSymbol);
            // A state already past Requesting is handled at once without attaching the handler;
            // for DataAvailable or DataUnavailable the handler then releases the subscription.
            if (_tickSizeInfoObserver.GetState().Status != ObserverStatus.Requesting)
            {
                onTickSizeInfoObserverStateChanged(this, new DataEventArgs<ObserverState>(_tickSizeInfoObserver.GetState()));
                return;
            }

            // _state is set before the handler is attached, so GetState reports Requesting while
            // the answer is pending.
            _state = new ObserverState(ObserverStatus.Requesting, "Requesting tick size.");
            _tickSizeInfoObserver.StateChanged += onTickSizeInfoObserverStateChanged;
        }

        private void onTickSizeInfoObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // Any other state is copied and clears _last, but only DataUnavailable also releases
            // the info subscription; other statuses keep listening.
            if (_tickSizeInfoObserver.GetState().Status != ObserverStatus.DataAvailable)
            {
                _state = _tickSizeInfoObserver.GetState();
                _last = null;

                if (_tickSizeInfoObserver.GetState().Status == ObserverStatus.DataUnavailable)
                {
                    Log.Error("[TickSizeObserver.onTickSizeInfoObserverStateChanged] Instance with HashCode:{0} has _tickSizeInfoObserver in DataUnavailable state.", GetHashCode());
                    unsubscribeTickSizeInfoObserver();
                }

                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
                return;
            }

            // The result is indexed as an array and only the first entry's type picks the path, so
            // [MonthDependent, MonthIndependent] goes to the scale provider.
            var tickSizes = _tickSizeInfoObserver.GetLast();
            if (tickSizes.Length > 0)
            {
                if (tickSizes[0].TickSizeType == TickSizeType.MonthDependent)
                {
                    // A leftover scale subscription is released first, so at most one is held.
                    if (_scaleTickSizeObserver != null)
                    {
                        Log.Error("[TickSizeObserver.onTickSizeInfoObserverStateChanged] Instance with HashCode:{0} has non-null _scaleTickSizeObserver.", GetHashCode());
                        unsubscribeScaleTickSizeObserver();
                    }
                    Log.Info("[TickSizeObserver.onTickSizeInfoObserverStateChanged] Instance with HashCode:{0} has month dependent tick size. Subscribing _scaleTickSizeObserver.", GetHashCode());
                    // No StateChanged is raised here; _state stays as it was until the scale
                    // handler sees a settled state and raises it.
                    subscribeScaleTickSizeObserver();
                }
                else
                {
                    _state = new ObserverState(ObserverStatus.DataAvailable, "Data available.");
                    _last = tickSizes;

                    EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
                }
            }
            else
            {
                // An empty collection leaves _state and _last untouched and raises no event, yet
                // the info subscription is still released below.
                Log.Error("[TickSizeObserver.onTickSizeInfoObserverStateChanged] Instance with HashCode:{0} has empty tick size data collection.", GetHashCode());
            }

            // Every DataAvailable answer ends the info subscription, whichever path was taken.
            unsubscribeTickSizeInfoObserver();
        }

        private void subscribeScaleTickSizeObserver()
        {
            _scaleTickSizeObserver = _scaleProvider.Subscribe(_fullSymbol, SCALE_PROVIDER_REQUEST_TICK_SIZE_COLUMN,
                DataUpdateMode.Default, _dataMapper);

            // Later state changes arrive through StateChanged. A state already past Requesting is
            // handled at once, because no state change event may follow.
            _scaleTickSizeObserver.StateChanged += onScaleTickSizeObserverStateChanged;

            if (_scaleTickSizeObserver.GetState().Status != ObserverStatus.Requesting)
            {
                onScaleTickSizeObserverStateChanged(this, new DataEventArgs<ObserverState>(_scaleTickSizeObserver.GetState()));
            }
        }

        private void onScaleTickSizeObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // Requesting is ignored, so subscribers only see settled states.
            if (_scaleTickSizeObserver.GetState().Status == ObserverStatus.Requesting)
                return;

            _state = _scaleTickSizeObserver.GetState();
            _last = null;

            if (_scaleTickSizeObserver.GetState().Status == ObserverStatus.DataAvailable)
            {
                // Removing before adding keeps exactly one LastChanged handler if another
                // DataAvailable state arrives later.
                _scaleTickSizeObserver.LastChanged -= onScaleTickSizeObserverLastChanged;
                _scaleTickSizeObserver.LastChanged += onScaleTickSizeObserverLastChanged;
                _last = convertTickSizeToSeries(_scaleTickSizeObserver.GetLast());
            }

            if (_scaleTickSizeObserver.GetState().Status == ObserverStatus.DataUnavailable)
            {
                Log.Error("[TickSizeObserver.onScaleTickSizeObserverStateChanged] Instance with HashCode:{0} has _scaleTickSizeObserver in DataUnavailable state.", GetHashCode());
                // After release, _state still holds the unavailable state, which the event below
                // reports.
                unsubscribeScaleTickSizeObserver();
            }

            EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
        }

        /// <summary>
        /// Reads the scale observer's current value rather than the event data, and raises
        /// LastChanged with the new list.
        /// </summary>
        private void onScaleTickSizeObserverLastChanged(object sender, DataEventArgs<double> e)
        {
            _last = convertTickSizeToSeries(_scaleTickSizeObserver.GetLast());
            EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<IEnumerable<TickSizeData>>(_last));
        }

        /// <summary>
        /// A value of 0.25 gives one MonthIndependent entry built from 0.25, with the other
        /// arguments null or 0; NaN gives an empty list.
        /// </summary>
        private static IEnumerable<TickSizeData> convertTickSizeToSeries(double tickSize)
        {
            IList<TickSizeData> ret = new List<TickSizeData>();
            if (!double.IsNaN(tickSize))
                ret.Add(new TickSizeData(TickSizeType.MonthIndependent, null, null, null, null, tickSize, 0));

            return ret;
        }

        /// <summary>
        /// Handlers are detached before Release and the field is nulled, so a second call does
        /// nothing.
        /// </summary>
        private void unsubscribeScaleTickSizeObserver()
        {
            if (_scaleTickSizeObserver == null)
                return;

            _scaleTickSizeObserver.StateChanged -= onScaleTickSizeObserverStateChanged;
            _scaleTickSizeObserver.LastChanged -= onScaleTickSizeObserverLastChanged;

            _scaleTickSizeObserver.Release();
            _scaleTickSizeObserver = null;
        }

        private void unsubscribeTickSizeInfoObserver()
        {
            if (_tickSizeInfoObserver == null)
                return;

            _tickSizeInfoObserver.StateChanged -= onTickSizeInfoObserverStateChanged;

            _tickSizeInfoObserver.Release();
            _tickSizeInfoObserver = null;
        }
    }
}
