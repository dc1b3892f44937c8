using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Domain.Data.Observers
{
    /// <summary>
    /// Exposes the state of an observer as a state provider, for example to combine it with
    /// others in a <see cref="CompositeObserverStateProvider"/>. Handlers of
    /// <see cref="StateChanged"/> are attached to the observer itself.
    /// </summary>
    /// <typeparam name="T">Type of the observed value.</typeparam>
    public sealed class ObserverStateProvider<T> : IObserverStateProvider
    {
        private readonly IObserver<T> _observer;
        private readonly string _name;

        /// <summary>
        /// Creates a provider for the observer.
        /// </summary>
        /// <param name="observer">Observer whose state is provided.</param>
        /// <param name="name">Name of the observer, for logs.</param>
        public ObserverStateProvider(IObserver<T> observer, string name)
        {
            _observer = observer.EnsureArgumentNotNull("observer");
            _name = name ?? string.Empty;
        }

        /// <summary>
        /// Occurs when the state of the observer changes.
        /// </summary>
        public event DataEventHandler<ObserverState> StateChanged
        {
            add { _observer.StateChanged += value; }
            remove { _observer.StateChanged -= value; }
        }

        /// <summary>
        /// Gets the state of the observer.
        /// </summary>
        public ObserverState GetState()
        {
            return _observer.GetState();
        }

        /// <summary>
        /// Returns the name and the state of the observer, for logs.
        /// </summary>
        public override string ToString()
        {
            var toString = new ToStringUtility(typeof(ObserverStateProvider<T>));
            toString.Append("Name", _name);
            toString.Append("State", _observer.GetState());
            return toString.ToString();
        }
    }
}
