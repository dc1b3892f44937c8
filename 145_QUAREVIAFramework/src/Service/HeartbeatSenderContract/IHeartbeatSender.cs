namespace QUAREVIA.Framework.Service.HeartbeatSenderContract
{
    /// <summary>
    /// Sends heartbeats that tell other systems this one is alive.
    /// </summary>
    public interface IHeartbeatSender
    {
        /// <summary>
        /// Starts sending heartbeats.
        /// </summary>
        void StartSendingHeartbeats();

        /// <summary>
        /// Stops sending heartbeats.
        /// </summary>
        void StopSendingHeartbeats();
    }
}
