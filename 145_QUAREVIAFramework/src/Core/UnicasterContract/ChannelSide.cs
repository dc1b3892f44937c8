namespace QUAREVIA.Framework.Core.UnicasterContract
{
    /// <summary>
    /// Side of a configured unicast channel (written to the configuration by name).
    /// </summary>
    public enum ChannelSide
    {
        /// <summary>Client side.</summary>
        client,

        /// <summary>Server side.</summary>
        server
    }
}
