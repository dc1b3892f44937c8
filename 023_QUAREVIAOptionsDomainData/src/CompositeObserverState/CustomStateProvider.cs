/*
 * Keeps an observer state and an observer id given at construction and hands that state out
 * through IObserverStateProvider. GetState returns the state passed in, and nothing in the class
 * assigns a new one.
 */
namespace QUAREVIA.Options.Domain.Data.CompositeObserverState
{
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.DataContract.Observers;

	public sealed class CustomStateProvider : IObserverStateProvider
	{
        private readonly string _observerId;
        private ObserverState _state;

        public CustomStateProvider(ObserverState state, string observerId)
		{
            _state = state;
            _observerId = observerId;
        }

        public event DataEventHandler<ObserverState> StateChanged;


        public QUAREVIA.Framework.Domain.DataContract.Observers.ObserverState GetState()
		{
			return _state;
		}


        /// <summary>
        /// Builds a debug description with ToStringUtility, listing the id and the state under the
        /// labels shown.
        /// </summary>
        public override string ToString()
		{
			ToStringUtility toString = new ToStringUtility(typeof(CustomStateProvider));
			toString.Append("_observerId", _observerId);
			toString.Append("ObserverState", _state);
			return toString.ToString();
		}
	}
}
