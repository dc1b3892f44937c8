using System;

namespace QUAREVIA.Framework.Core.Utility.PendingCalls
{
    /// <summary>
    /// An object (a request) that waits for an answer until a deadline; when the deadline passes
    /// first, <see cref="TimeoutCallback"/> is called (see <see cref="PendingCallStorage"/>).
    /// </summary>
    public sealed class PendingCall
    {
        /// <summary>
        /// Creates the call; its deadline is <paramref name="timeout"/> from now.
        /// <paramref name="timeoutCallback"/> may be null.
        /// </summary>
        public PendingCall(object pendingObject, TimeSpan timeout, EventHandler<ServerTimeoutEventArgs> timeoutCallback)
        {
            PendingObject = QUAREVIAUtils.EnsureArgumentNotNull(pendingObject, "pendingObject");
            TimeoutCallback = timeoutCallback;
            Deadline = DateTime.UtcNow + timeout;
        }

        /// <summary>The object that waits.</summary>
        public object PendingObject { get; private set; }

        /// <summary>Called with this call as sender when the deadline passes; may be null.</summary>
        public EventHandler<ServerTimeoutEventArgs> TimeoutCallback { get; private set; }

        /// <summary>The moment (UTC) after which the call has timed out.</summary>
        public DateTime Deadline { get; private set; }
    }
}
