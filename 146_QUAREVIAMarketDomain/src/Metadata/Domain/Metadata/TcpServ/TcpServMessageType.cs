namespace QUAREVIA.Metadata.Domain.Metadata.TcpServ
{
    /// <summary>
    /// Types of the messages of the auto-add metadata server's TCP protocol.
    /// </summary>
    public enum TcpServMessageType
    {
        /// <summary>A message of no known type; the client reads and drops it.</summary>
        TcpServUndefined = 0,
    }
}
