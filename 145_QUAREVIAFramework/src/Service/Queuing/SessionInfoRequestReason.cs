namespace QUAREVIA.Framework.Service.Queuing
{
    /// <summary>
    /// Why the unicaster asks for a session's address.
    /// </summary>
    public enum SessionInfoRequestReason
    {
        /// <summary>Before the first connection.</summary>
        StartBalance,

        /// <summary>On failover after a lost connection.</summary>
        Failover
    }
}
