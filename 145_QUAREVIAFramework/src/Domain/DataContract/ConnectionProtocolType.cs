namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// Protocol of a provisioned connection; the values are the codes of the provisioning
    /// database.
    /// </summary>
    public enum ConnectionProtocolType
    {
        /// <summary>
        /// Plain TCP socket.
        /// </summary>
        TCP_Socket = 1,

        /// <summary>
        /// NETS transport.
        /// </summary>
        NETS = 2,
    }
}
