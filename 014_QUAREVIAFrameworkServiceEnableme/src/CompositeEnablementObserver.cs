/*
 * Combines several boolean enablement observers into one, recomputing the value through an
 * ICompositeEnablementValueProvider. The children's states feed a CompositeObserverStateProvider,
 * and the composite value in _last is recomputed only while that aggregated state is
 * DataAvailable. Child LastChanged events recompute the value and raise LastChanged when it
 * differs, while aggregated state changes refresh _last and are forwarded as StateChanged. Release
 * detaches and releases every child.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Service.Enablements.CompositeEnablementValueProvider;

namespace QUAREVIA.Framework.Service.Enablements
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    sealed class CompositeEnablementObserver : IObserver<bool>, IReleasable
    {
        private readonly CompositeObserverStateProvider _stateProvider;
        private readonly ICompositeEnablementValueProvider _valueProvider;

        /// <summary>
        /// Cached composite value; it stays false until the aggregated state first reports
        /// DataAvailable.
        /// </summary>
        private bool _last;
        private bool _released;
        private readonly object _syncRoot;

        private CompositeEnablementObserver(ICompositeEnablementValueProvider valueProvider)
        {
            _valueProvider = valueProvider;
            IList<IObserverStateProvider> stateProviders = new List<IObserverStateProvider>();
            foreach (IObserver<bool> observer in _valueProvider.Observers)
            {
                stateProviders.Add(new ObserverStateProvider<bool>(observer, string.Empty));
            }

            _stateProvider = CompositeObserverStateProvider.Create(stateProviders, StateAggregator.CreateStrongAggregator());
            _last = false;
            _released = false;
            _syncRoot = new object();
        }

        /// <summary>
        /// Subscribes to the children in initialize only after the constructor has set every field,
        /// so no handler can run on a half-built object.
        /// </summary>
        public static CompositeEnablementObserver Create(ICompositeEnablementValueProvider valueProvider)
        {
            var observer = new CompositeEnablementObserver(valueProvider);
            observer.initialize();
            return observer;
        }

        public ObserverState GetState()
        {
            lock (_syncRoot)
            {
                throwIfReleased();
                return _stateProvider.GetState();
            }
        }

        public bool GetLast()
        {
            lock (_syncRoot)
            {
                throwIfReleased();
                return _last;
            }
        }

        public event DataEventHandler<ObserverState> StateChanged;

        public event DataEventHandler<bool> LastChanged;

        /// <summary>
        /// Repeated calls return early; the first call unsubscribes from and releases each child
        /// observer, so the composite owns the observers passed in through the value provider.
        /// </summary>
        public void Release()
        {
            lock (_syncRoot)
            {
                if (_released)
                    return;

                foreach (var observer in _valueProvider.Observers)
                {
                    observer.LastChanged -= onObserverLastChanged;
                    observer.Release();
                }

                _stateProvider.StateChanged -= onStateProviderStateChanged;
                _stateProvider.Release();

                _released = true;
            }
        }

        private void initialize()
        {
            lock (_syncRoot)
            {
                foreach (var observer in _valueProvider.Observers)
                {
                    observer.LastChanged += onObserverLastChanged;
                }

                _stateProvider.StateChanged += onStateProviderStateChanged;
                // Seeds _last from the children's current values so GetLast is correct before any
                // change event arrives.
                updateLastValueIfDataAvailable();
            }
        }

        private void onObserverLastChanged(object sender, DataEventArgs<bool> e)
        {
            bool last;
            bool hasChanges;
            lock (_syncRoot)
            {
                // Ignores child changes after release or while the aggregated state lacks data,
                // keeping _last at its previous value.
                if (_released || _stateProvider.GetState().Status != ObserverStatus.DataAvailable)
                    return;

                last = _valueProvider.CalculateCompositeEnablement();
                hasChanges = _last != last;
                _last = last;
            }

            // Raised outside the lock and only on a real change: if _last was false and both
            // children now report true, LastChanged(true) fires once, and a later child event that
            // again yields true raises nothing.
            if (LastChanged != null && hasChanges)
            {
                LastChanged(this, new DataEventArgs<bool>(last));
            }
        }

        private void onStateProviderStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // Refreshes _last without raising LastChanged, so a subscriber reads a value that has
            // just become available through GetLast after StateChanged.
            updateLastValueIfDataAvailable();
            
            if (StateChanged != null)
            {
                StateChanged(this, new DataEventArgs<ObserverState>(_stateProvider.GetState()));
            }
        }

        private void updateLastValueIfDataAvailable()
        {
            if (_stateProvider.GetState().Status == ObserverStatus.DataAvailable)
            {
                _last = _valueProvider.CalculateCompositeEnablement();
            }
        }

        private void throwIfReleased()
        {
            if (_released)
                throw new InvalidOperationException("CompositeObserverStateProvider is released.");
        }
    }
}
