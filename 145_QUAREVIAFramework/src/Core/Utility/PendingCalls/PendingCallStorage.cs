using System;
using System.Collections.Generic;
using System.Threading;

namespace QUAREVIA.Framework.Core.Utility.PendingCalls
{
    /// <summary>
    /// Keeps pending calls until they are answered (<see cref="Remove"/>) or time out. A timer
    /// checks the deadlines every poll interval; each timed-out call is removed and its
    /// <see cref="PendingCall.TimeoutCallback"/> is called on a thread-pool thread.
    /// </summary>
    public sealed class PendingCallStorage
    {
        private readonly object _syncRoot = new object();
        private readonly List<PendingCall> _calls = new List<PendingCall>();
        private readonly Timer _timer;

        /// <summary>Creates the storage, which checks deadlines every <paramref name="pollIntervalMilliseconds"/>.</summary>
        public PendingCallStorage(int pollIntervalMilliseconds)
        {
            QUAREVIAUtils.VerifyArgument(pollIntervalMilliseconds > 0, "Poll interval must be positive: {0}.", pollIntervalMilliseconds);
            _timer = new Timer(onTimer, null, pollIntervalMilliseconds, pollIntervalMilliseconds);
        }

        /// <summary>Starts waiting for <paramref name="pendingCall"/>.</summary>
        public void Add(PendingCall pendingCall)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pendingCall, "pendingCall");
            lock (_syncRoot)
            {
                _calls.Add(pendingCall);
            }
        }

        /// <summary>Stops waiting for the calls of <paramref name="pendingObject"/> (it got its answer).</summary>
        public void Remove(object pendingObject)
        {
            lock (_syncRoot)
            {
                _calls.RemoveAll(call => Equals(call.PendingObject, pendingObject));
            }
        }

        /// <summary>Stops waiting for every call; none of them times out afterwards.</summary>
        public void Clear()
        {
            lock (_syncRoot)
            {
                _calls.Clear();
            }
        }

        private void onTimer(object state)
        {
            DateTime now = DateTime.UtcNow;
            var expired = new List<PendingCall>();
            lock (_syncRoot)
            {
                _calls.RemoveAll(call =>
                {
                    if (call.Deadline > now)
                    {
                        return false;
                    }
                    expired.Add(call);
                    return true;
                });
            }

            foreach (PendingCall call in expired)
            {
                EventsHelper.InvokeEventHandler(call.TimeoutCallback, call, new ServerTimeoutEventArgs(call));
            }
        }
    }
}
