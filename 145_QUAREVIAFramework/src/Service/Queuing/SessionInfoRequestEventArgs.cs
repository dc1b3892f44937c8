namespace QUAREVIA.Framework.Service.Queuing
{
    using System;

    /// <summary>
    /// The unicaster's request for a session's address; the handler sets
    /// <see cref="SessionInfo"/> or <see cref="RequestAbortReason"/>.
    /// </summary>
    public class SessionInfoRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the request.
        /// </summary>
        public SessionInfoRequestEventArgs(SessionInfoRequestReason reason, SessionInfo sessionCommonSettings, bool previousConnectionAttemptWasSuccessful)
        {
            Reason = reason;
            SessionCommonSettings = sessionCommonSettings;
            PreviousConnectionAttemptWasSuccessful = previousConnectionAttemptWasSuccessful;
        }

        /// <summary>Why the address is needed.</summary>
        public SessionInfoRequestReason Reason { get; private set; }

        /// <summary>Settings common to the sessions, to start the answer from.</summary>
        public SessionInfo SessionCommonSettings { get; private set; }

        /// <summary>Whether the previous connection attempt succeeded.</summary>
        public bool PreviousConnectionAttemptWasSuccessful { get; private set; }

        /// <summary>The answer: the session's address.</summary>
        public SessionInfo SessionInfo { get; set; }

        /// <summary>The answer when there is no address.</summary>
        public SessionInfoRequestAbortReason RequestAbortReason { get; set; }
    }
}
