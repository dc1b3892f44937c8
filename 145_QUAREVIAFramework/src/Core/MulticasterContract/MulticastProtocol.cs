namespace QUAREVIA.Framework.Core.MulticasterContract
{
    /// <summary>
    /// Protocol of the multicast groups.
    /// </summary>
    public enum MulticastProtocol
    {
    }
}
