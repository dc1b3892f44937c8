/*
 * Records only whether heartbeats are switched on: Start sets the flag, Stop clears it,
 * HeartbeatsSent reports it, and nothing is transmitted.
 */
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Service.HeartbeatSenderContract;

namespace QUAREVIA.Framework.Test.Mocks.HeartbeatSender
{
    [ExcludeFromCodeCoverage]
    public class HeartbeatSenderMockImpl : IHeartbeatSender
    {
        public void StartSendingHeartbeats()
        {
            _heartbeatSent = true;
        }

        public void StopSendingHeartbeats()
        {
            _heartbeatSent = false;
        }

        public bool HeartbeatsSent => _heartbeatSent;

        /// <summary>
        /// Starts true, so HeartbeatsSent reports true before StartSendingHeartbeats is ever
        /// called.
        /// </summary>
        private bool _heartbeatSent = true;
    }
}
