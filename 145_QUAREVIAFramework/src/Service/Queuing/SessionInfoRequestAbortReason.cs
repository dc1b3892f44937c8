namespace QUAREVIA.Framework.Service.Queuing
{
    /// <summary>
    /// Why a session-info request was answered with no address.
    /// </summary>
    public enum SessionInfoRequestAbortReason
    {
        /// <summary>Not aborted.</summary>
        None,

        /// <summary>The failover is to be cancelled.</summary>
        CancelFailover,

        /// <summary>Balancing is stopping.</summary>
        StopBalance
    }
}
