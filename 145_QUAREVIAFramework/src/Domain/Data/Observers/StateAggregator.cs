using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Domain.Data.Observers
{
    /// <summary>
    /// Combines the states of several sources into one.
    /// A strong aggregator needs every source: the result is Available only when all sources are
    /// Available, Unavailable as soon as one source is Unavailable, and Pending otherwise.
    /// A weak aggregator needs any source: the result is Available as soon as one source is
    /// Available, Pending while one is still Pending, and Unavailable otherwise.
    /// </summary>
    public sealed class StateAggregator
    {
        private const string ALL_AVAILABLE_MESSAGE = "Data is available.";
        private const string NO_SOURCE_MESSAGE = "No data source.";

        private readonly bool _isStrong;

        private StateAggregator(bool isStrong)
        {
            _isStrong = isStrong;
        }

        /// <summary>
        /// Creates an aggregator whose result is Available only when every source is.
        /// </summary>
        public static StateAggregator CreateStrongAggregator()
        {
            return new StateAggregator(true);
        }

        /// <summary>
        /// Creates an aggregator whose result is Available when any source is.
        /// </summary>
        public static StateAggregator CreateWeakAggregator()
        {
            return new StateAggregator(false);
        }

        /// <summary>
        /// Combines the current states of the given providers. The state of the first source that
        /// decides the result is returned, so its message explains the result.
        /// </summary>
        /// <param name="providers">Sources whose states are combined.</param>
        public ObserverState GetCompositeState(IEnumerable<IObserverStateProvider> providers)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(providers, "providers");

            ObserverState firstAvailable = null;
            ObserverState firstPending = null;
            ObserverState firstUnavailable = null;
            foreach (IObserverStateProvider provider in providers)
            {
                ObserverState state = provider.GetState();
                switch (state.Status)
                {
                    case ObserverStatus.Available:
                        firstAvailable = firstAvailable ?? state;
                        break;
                    case ObserverStatus.Pending:
                        firstPending = firstPending ?? state;
                        break;
                    default:
                        firstUnavailable = firstUnavailable ?? state;
                        break;
                }
            }

            if (_isStrong)
            {
                if (firstUnavailable != null)
                    return firstUnavailable;
                if (firstPending != null)
                    return firstPending;
                return new ObserverState(ObserverStatus.Available, ALL_AVAILABLE_MESSAGE);
            }

            if (firstAvailable != null)
                return firstAvailable;
            if (firstPending != null)
                return firstPending;
            return firstUnavailable ?? new ObserverState(ObserverStatus.Unavailable, NO_SOURCE_MESSAGE);
        }
    }
}
