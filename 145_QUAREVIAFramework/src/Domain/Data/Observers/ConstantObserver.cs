using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Domain.Data.Observers
{
    /// <summary>
    /// An observer whose value and state never change, used where no real source is needed or
    /// could be subscribed.
    /// </summary>
    /// <typeparam name="T">Type of the observed value.</typeparam>
    public sealed class ConstantObserver<T> : IObserver<T>
    {
        private const string AVAILABLE_MESSAGE = "Constant value.";

        private readonly T _last;
        private readonly ObserverState _state;

        /// <summary>
        /// Creates an observer of a value that is always available.
        /// </summary>
        /// <param name="last">The value.</param>
        public ConstantObserver(T last)
            : this(last, new ObserverState(ObserverStatus.Available, AVAILABLE_MESSAGE))
        {
        }

        /// <summary>
        /// Creates an observer that stays in the given state, with the default value.
        /// </summary>
        /// <param name="state">The state.</param>
        public ConstantObserver(ObserverState state)
            : this(default(T), state)
        {
        }

        /// <summary>
        /// Creates an observer of the given value and state.
        /// </summary>
        /// <param name="last">The value.</param>
        /// <param name="state">The state.</param>
        public ConstantObserver(T last, ObserverState state)
        {
            _last = last;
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
        /// Never occurs: the value does not change.
        /// </summary>
        public event DataEventHandler<T> LastChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public T GetLast()
        {
            return _last;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public ObserverState GetState()
        {
            return _state;
        }

        /// <summary>
        /// Nothing to give back.
        /// </summary>
        public void Release()
        {
        }
    }
}
