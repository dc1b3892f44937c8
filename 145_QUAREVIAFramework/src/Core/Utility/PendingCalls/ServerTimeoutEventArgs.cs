using System;

namespace QUAREVIA.Framework.Core.Utility.PendingCalls
{
    /// <summary>Data of a timeout: the call that got no answer in time.</summary>
    public class ServerTimeoutEventArgs : EventArgs
    {
        /// <summary>Creates the data.</summary>
        public ServerTimeoutEventArgs(PendingCall pendingCall)
        {
            PendingCall = QUAREVIAUtils.EnsureArgumentNotNull(pendingCall, "pendingCall");
        }

        /// <summary>The call that timed out.</summary>
        public PendingCall PendingCall { get; private set; }
    }
}
