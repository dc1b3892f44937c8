using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Domain.Data.Observers
{
    /// <summary>
    /// A state provider whose state never changes.
    /// </summary>
    public sealed class ConstantObserverStateProvider : IObserverStateProvider
    {
        private readonly ObserverState _state;

        /// <summary>
        /// Creates a provider of the given state.
        /// </summary>
        /// <param name="state">The state that is always provided.</param>
        public ConstantObserverStateProvider(ObserverState state)
        {
            _state = state.EnsureArgumentNotNull("state");
        }

        /// <summary>
        /// Never occurs: the state does not change.
        /// </summary>
        public event DataEventHandler<ObserverState> StateChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public ObserverState GetState()
        {
            return _state;
        }
    }
}
