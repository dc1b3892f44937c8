namespace QUAREVIA.Framework.Core.MulticasterContract
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Multicast groups a system sends to and receives from.
    /// </summary>
    public interface IMulticastConfiguration
    {
        /// <summary>Raised when the configuration changed.</summary>
        event EventHandler<MulticastConfigurationChangedEventArgs> MulticastConfigurationChanged;

        /// <summary>Ids of the groups received.</summary>
        int[] Receivers { get; }

        /// <summary>Whether sending is throttled.</summary>
        bool ThrottlingEnabled { get; }

        /// <summary>Size of the throttling queue.</summary>
        uint ThrottlingQueueSize { get; }

        /// <summary>Highest sending rate when throttled.</summary>
        uint ThrottlingMaxRate { get; }

        /// <summary>Protocol of the groups.</summary>
        MulticastProtocol Protocol { get; }

        /// <summary>Configuration of a received group.</summary>
        IMulticastReceiverConfiguration ReceiverConfiguration(int groupId);

        /// <summary>Configuration of a group sent to.</summary>
        IMulticastSenderConfiguration SenderConfiguration(int groupId);

        /// <summary>Ids of the groups of a type.</summary>
        IList<int> GetGroupIdsByType(MulticastGroupType groupType);
    }
}
