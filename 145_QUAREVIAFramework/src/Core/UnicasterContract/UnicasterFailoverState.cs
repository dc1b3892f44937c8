namespace QUAREVIA.Framework.Core.UnicasterContract
{
    /// <summary>
    /// Progress of the failover of a unicast channel to another server.
    /// </summary>
    public enum UnicasterFailoverState
    {
        /// <summary>Connected to the new server.</summary>
        Connected,

        /// <summary>The failover is completed.</summary>
        Completed,

        /// <summary>Same as <see cref="Completed"/>.</summary>
        FailoverCompleted = Completed
    }
}
