namespace QUAREVIA.Framework.Core.MulticasterContract
{
    /// <summary>
    /// Configuration of a multicast group sent to.
    /// </summary>
    public interface IMulticastSenderConfiguration
    {
    }
}
