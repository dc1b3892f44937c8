namespace QUAREVIA.Framework.Service.Queuing
{
    /// <summary>
    /// Type of a server the login server balances clients to.
    /// </summary>
    public enum ServiceTypeExt
    {
        /// <summary>Instrument metadata server.</summary>
        IMS
    }
}
