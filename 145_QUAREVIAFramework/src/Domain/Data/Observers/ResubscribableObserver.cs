using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data.Observers
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// An observer whose source can be replaced while its listeners stay attached.
    /// <see cref="Resubscribe"/> switches to the new source at once; <see cref="ResubscribeDelayed"/>
    /// keeps serving the current source until the new one has left the Pending status, so the
    /// listeners see no gap. A replaced source is released.
    /// </summary>
    /// <typeparam name="T">Type of the observed value.</typeparam>
    public sealed class ResubscribableObserver<T> : IObserver<T>, IUnsubscribable
    {
        private readonly object _syncRoot = new object();
        private readonly Action<ResubscribableObserver<T>> _releaseMethod;
        private IObserver<T> _observer;
        private IObserver<T> _delayedObserver;

        private ResubscribableObserver(IObserver<T> observer, Action<ResubscribableObserver<T>> releaseMethod)
        {
            _observer = observer;
            _releaseMethod = releaseMethod;
        }

        /// <summary>
        /// Occurs when the state changes, also through a change of source.
        /// </summary>
        public event DataEventHandler<ObserverState> StateChanged;

        /// <summary>
        /// Occurs when the value changes, also through a change of source.
        /// </summary>
        public event DataEventHandler<T> LastChanged;

        /// <summary>
        /// Occurs after the source has been replaced, before the new state or value is announced.
        /// </summary>
        public event EventHandler Resubscribed;

        /// <summary>
        /// Creates an observer of the given source; <see cref="Release"/> unsubscribes it.
        /// </summary>
        /// <param name="observer">The first source.</param>
        public static ResubscribableObserver<T> Create(IObserver<T> observer)
        {
            return Create(observer, null);
        }

        /// <summary>
        /// Creates an observer of the given source; <see cref="Release"/> hands it to the release
        /// method (for example of the cache that shares it).
        /// </summary>
        /// <param name="observer">The first source.</param>
        /// <param name="releaseMethod">Method called by <see cref="Release"/>.</param>
        public static ResubscribableObserver<T> Create(IObserver<T> observer, Action<ResubscribableObserver<T>> releaseMethod)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(observer, "observer");

            var instance = new ResubscribableObserver<T>(observer, releaseMethod);
            instance.attach(observer);
            return instance;
        }

        /// <summary>
        /// Gets the value of the current source.
        /// </summary>
        public T GetLast()
        {
            lock (_syncRoot)
            {
                QUAREVIAUtils.Verify(_observer != null, "[ResubscribableObserver.GetLast] The observer is unsubscribed.");
                return _observer.GetLast();
            }
        }

        /// <summary>
        /// Gets the state of the current source.
        /// </summary>
        public ObserverState GetState()
        {
            lock (_syncRoot)
            {
                QUAREVIAUtils.Verify(_observer != null, "[ResubscribableObserver.GetState] The observer is unsubscribed.");
                return _observer.GetState();
            }
        }

        /// <summary>
        /// Replaces the source at once and releases the previous one.
        /// </summary>
        /// <param name="observer">The new source.</param>
        public void Resubscribe(IObserver<T> observer)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(observer, "observer");

            IObserver<T> delayedObserver;
            lock (_syncRoot)
            {
                delayedObserver = _delayedObserver;
                _delayedObserver = null;
            }
            if (delayedObserver != null)
                detachAndRelease(delayedObserver);

            switchTo(observer);
        }

        /// <summary>
        /// Replaces the source once the new one has left the Pending status; until then the
        /// current source is served. A new source that is not yet switched to is replaced by the
        /// next one given here.
        /// </summary>
        /// <param name="observer">The new source.</param>
        public void ResubscribeDelayed(IObserver<T> observer)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(observer, "observer");

            if (observer.GetState().Status != ObserverStatus.Pending)
            {
                Resubscribe(observer);
                return;
            }

            IObserver<T> previous;
            lock (_syncRoot)
            {
                previous = _delayedObserver;
                _delayedObserver = observer;
                observer.StateChanged += onDelayedObserverStateChanged;
            }
            if (previous != null)
                detachAndRelease(previous);
        }

        /// <summary>
        /// Hands the observer to the release method, or unsubscribes it when none was given.
        /// </summary>
        public void Release()
        {
            if (_releaseMethod != null)
                _releaseMethod(this);
            else
                Unsubscribe();
        }

        /// <summary>
        /// Releases the sources. Repeated calls do nothing.
        /// </summary>
        public void Unsubscribe()
        {
            IObserver<T> observer;
            IObserver<T> delayedObserver;
            lock (_syncRoot)
            {
                observer = _observer;
                delayedObserver = _delayedObserver;
                _observer = null;
                _delayedObserver = null;
            }

            if (delayedObserver != null)
                detachAndRelease(delayedObserver);
            if (observer != null)
            {
                observer.StateChanged -= onStateChanged;
                observer.LastChanged -= onLastChanged;
                observer.Release();
            }
        }

        private void attach(IObserver<T> observer)
        {
            observer.StateChanged += onStateChanged;
            observer.LastChanged += onLastChanged;
        }

        private void detachAndRelease(IObserver<T> delayedObserver)
        {
            delayedObserver.StateChanged -= onDelayedObserverStateChanged;
            delayedObserver.Release();
        }

        private void switchTo(IObserver<T> observer)
        {
            IObserver<T> previous;
            lock (_syncRoot)
            {
                previous = _observer;
                _observer = observer;
            }

            ObserverStatus previousStatus = ObserverStatus.Pending;
            if (previous != null)
            {
                previousStatus = previous.GetState().Status;
                previous.StateChanged -= onStateChanged;
                previous.LastChanged -= onLastChanged;
                previous.Release();
            }
            attach(observer);

            EventsHelper.SafeInvoke(Resubscribed, this, EventArgs.Empty);

            ObserverState state = observer.GetState();
            if (state.Status != previousStatus)
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(state));
            else if (state.Status == ObserverStatus.Available)
                EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<T>(observer.GetLast()));
        }

        private void onDelayedObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            IObserver<T> observer;
            lock (_syncRoot)
            {
                if (e.Data.Status == ObserverStatus.Pending || _delayedObserver == null)
                    return;
                observer = _delayedObserver;
                _delayedObserver = null;
            }

            observer.StateChanged -= onDelayedObserverStateChanged;
            switchTo(observer);
        }

        private void onStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            EventsHelper.SafeInvoke(StateChanged, this, e);
        }

        private void onLastChanged(object sender, DataEventArgs<T> e)
        {
            EventsHelper.SafeInvoke(LastChanged, this, e);
        }
    }
}
