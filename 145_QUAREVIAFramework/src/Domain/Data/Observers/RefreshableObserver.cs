using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Domain.Data.Observers
{
    /// <summary>
    /// Wraps an observer so that its listeners see its changes only in the refresh cycles of a
    /// repository: changes of the wrapped observer are noted, taken over on
    /// <see cref="Refresh"/> and announced on <see cref="NotifyListeners"/>.
    /// </summary>
    /// <typeparam name="T">Type of the observed value.</typeparam>
    public sealed class RefreshableObserver<T> : IObserver<T>, IRefreshable
    {
        private readonly object _syncRoot = new object();
        private readonly IObserver<T> _observer;
        private readonly IRefreshableItemsRepository _repository;

        private T _last;
        private ObserverState _state;
        private bool _isLastChangePending;
        private bool _isStateChangePending;
        private bool _toNotifyLast;
        private bool _toNotifyState;
        private bool _released;

        private RefreshableObserver(IObserver<T> observer, IRefreshableItemsRepository repository)
        {
            _observer = observer;
            _repository = repository;
        }

        /// <summary>
        /// Occurs in a refresh cycle when the state has changed.
        /// </summary>
        public event DataEventHandler<ObserverState> StateChanged;

        /// <summary>
        /// Occurs in a refresh cycle when the value has changed.
        /// </summary>
        public event DataEventHandler<T> LastChanged;

        /// <summary>
        /// Wraps the observer and adds it to the refresh cycles of the repository.
        /// </summary>
        /// <param name="observer">Observer to wrap; it is released with the wrapper.</param>
        /// <param name="repository">Repository that runs the refresh cycles.</param>
        public static IObserver<T> Create(IObserver<T> observer, IRefreshableItemsRepository repository)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(observer, "observer");
            QUAREVIAUtils.VerifyArgumentNotNull(repository, "repository");

            var instance = new RefreshableObserver<T>(observer, repository);
            observer.LastChanged += instance.onLastChanged;
            observer.StateChanged += instance.onStateChanged;
            // Read after the handlers are attached, so a change arriving in between is not lost.
            instance._last = observer.GetLast();
            instance._state = observer.GetState();
            repository.Add(instance);
            return instance;
        }

        /// <summary>
        /// Gets the value taken over in the last refresh.
        /// </summary>
        public T GetLast()
        {
            lock (_syncRoot)
            {
                return _last;
            }
        }

        /// <summary>
        /// Gets the state taken over in the last refresh.
        /// </summary>
        public ObserverState GetState()
        {
            lock (_syncRoot)
            {
                return _state;
            }
        }

        /// <summary>
        /// Takes over the changes of the wrapped observer noted since the previous refresh.
        /// </summary>
        public void Refresh()
        {
            lock (_syncRoot)
            {
                if (_released)
                    return;
                if (_isStateChangePending)
                {
                    _state = _observer.GetState();
                    _toNotifyState = true;
                }
                if (_isLastChangePending || _isStateChangePending)
                {
                    _last = _observer.GetLast();
                    _toNotifyLast |= _isLastChangePending;
                }
                _isLastChangePending = false;
                _isStateChangePending = false;
            }
        }

        /// <summary>
        /// Raises the events for the changes taken over in the last refresh.
        /// </summary>
        public void NotifyListeners()
        {
            bool toNotifyState;
            bool toNotifyLast;
            ObserverState state;
            T last;
            lock (_syncRoot)
            {
                if (_released)
                    return;
                toNotifyState = _toNotifyState;
                toNotifyLast = _toNotifyLast;
                state = _state;
                last = _last;
                _toNotifyState = false;
                _toNotifyLast = false;
            }

            if (toNotifyState)
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(state));
            if (toNotifyLast)
                EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<T>(last));
        }

        /// <summary>
        /// Leaves the refresh cycles and releases the wrapped observer. Repeated calls do nothing.
        /// </summary>
        public void Release()
        {
            lock (_syncRoot)
            {
                if (_released)
                    return;
                _released = true;
            }

            _repository.Remove(this);
            _observer.LastChanged -= onLastChanged;
            _observer.StateChanged -= onStateChanged;
            _observer.Release();
        }

        private void onLastChanged(object sender, DataEventArgs<T> e)
        {
            lock (_syncRoot)
            {
                _isLastChangePending = true;
            }
        }

        private void onStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            lock (_syncRoot)
            {
                _isStateChangePending = true;
            }
        }
    }
}
