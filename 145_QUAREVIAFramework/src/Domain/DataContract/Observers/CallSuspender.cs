using System;

namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// Holds back calls while it is suspended. A suspension lasts until the object returned by
    /// <see cref="Suspend"/> is disposed; suspensions nest. A call made through <see cref="Call"/>
    /// during a suspension is either dropped or, when the suspender is created to do so, made once
    /// when the last suspension ends (only the call made last is kept).
    /// </summary>
    public class CallSuspender
    {
        private readonly bool _callOnResume;
        private int _suspendCount;
        private Action _pendingCall;

        /// <summary>
        /// Creates the suspender.
        /// </summary>
        /// <param name="callOnResume">Whether a call held back during a suspension is made when
        /// the suspension ends.</param>
        public CallSuspender(bool callOnResume)
        {
            _callOnResume = callOnResume;
        }

        /// <summary>
        /// Gets whether a suspension is in force.
        /// </summary>
        public bool IsSuspended
        {
            get { return _suspendCount > 0; }
        }

        /// <summary>
        /// Starts a suspension; disposing the result ends it.
        /// </summary>
        public IDisposable Suspend()
        {
            _suspendCount++;
            return new Suspension(this);
        }

        /// <summary>
        /// Makes the call now, or holds it back while suspended.
        /// </summary>
        public void Call(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            if (IsSuspended)
            {
                if (_callOnResume)
                    _pendingCall = action;
                return;
            }

            action();
        }

        private void resume()
        {
            _suspendCount--;
            if (_suspendCount > 0 || _pendingCall == null)
                return;

            Action pendingCall = _pendingCall;
            _pendingCall = null;
            pendingCall();
        }

        /// <summary>
        /// One suspension; ends once, however often it is disposed.
        /// </summary>
        private sealed class Suspension : IDisposable
        {
            private CallSuspender _owner;

            public Suspension(CallSuspender owner)
            {
                _owner = owner;
            }

            public void Dispose()
            {
                CallSuspender owner = _owner;
                _owner = null;
                if (owner != null)
                    owner.resume();
            }
        }
    }
}
