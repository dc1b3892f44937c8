using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Domain.Data.Observers
{
    /// <summary>
    /// Provides one state combined from the states of several sources by a
    /// <see cref="StateAggregator"/>. It raises <see cref="StateChanged"/> when the combined
    /// status changes. Release unhooks it from the sources; the sources themselves stay with
    /// their owners.
    /// </summary>
    public sealed class CompositeObserverStateProvider : IObserverStateProvider, IReleasable
    {
        private readonly List<IObserverStateProvider> _providers;
        private readonly StateAggregator _aggregator;
        private readonly object _syncRoot = new object();
        private ObserverState _state;
        private bool _released;

        private CompositeObserverStateProvider(IEnumerable<IObserverStateProvider> providers, StateAggregator aggregator)
        {
            _providers = new List<IObserverStateProvider>(providers);
            _aggregator = aggregator;
        }

        /// <summary>
        /// Occurs when the combined status changes.
        /// </summary>
        public event DataEventHandler<ObserverState> StateChanged;

        /// <summary>
        /// Creates a provider that combines the states of the given sources.
        /// </summary>
        /// <param name="providers">Sources whose states are combined.</param>
        /// <param name="aggregator">Rule that combines them.</param>
        public static CompositeObserverStateProvider Create(IEnumerable<IObserverStateProvider> providers, StateAggregator aggregator)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(providers, "providers");
            QUAREVIAUtils.VerifyArgumentNotNull(aggregator, "aggregator");

            var instance = new CompositeObserverStateProvider(providers, aggregator);
            lock (instance._syncRoot)
            {
                foreach (IObserverStateProvider provider in instance._providers)
                    provider.StateChanged += instance.onProviderStateChanged;
                instance._state = aggregator.GetCompositeState(instance._providers);
            }
            return instance;
        }

        /// <summary>
        /// Gets the combined state.
        /// </summary>
        public ObserverState GetState()
        {
            lock (_syncRoot)
            {
                return _state;
            }
        }

        /// <summary>
        /// Unhooks from the sources. Repeated calls do nothing.
        /// </summary>
        public void Release()
        {
            lock (_syncRoot)
            {
                if (_released)
                    return;
                _released = true;
                foreach (IObserverStateProvider provider in _providers)
                    provider.StateChanged -= onProviderStateChanged;
                _providers.Clear();
            }
        }

        private void onProviderStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            ObserverState newState;
            lock (_syncRoot)
            {
                if (_released)
                    return;
                ObserverState oldState = _state;
                _state = _aggregator.GetCompositeState(_providers);
                if (oldState.Status == _state.Status)
                    return;
                newState = _state;
            }

            EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(newState));
        }
    }
}
