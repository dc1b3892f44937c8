namespace QUAREVIA.Framework.Core.UnicasterContract
{
    using System;
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.MessageProcessorContract;
    using QUAREVIA.Framework.Service.Queuing;

    /// <summary>
    /// Point-to-point (TCP) connections of a system to the other systems, one channel per system
    /// type (and subtype).
    /// </summary>
    public interface IUnicaster
    {
        /// <summary>
        /// Raised when a channel to another system has been opened.
        /// </summary>
        event EventHandler<ChannelCreatedEventArgs> OnNewOutboundChannel;

        /// <summary>
        /// Raised when the unicaster needs the address of a session, before connecting or on
        /// failover.
        /// </summary>
        event EventHandler<SessionInfoRequestEventArgs> SessionInfoRequest;

        /// <summary>
        /// Gets the channel to a system type.
        /// </summary>
        IUnicastChannel GetChannel(SystemTypeCode systemType);

        /// <summary>
        /// Gets the configured subtypes of a system type.
        /// </summary>
        IList<string> GetSystemSubtypes(SystemTypeCode systemType);
    }
}
