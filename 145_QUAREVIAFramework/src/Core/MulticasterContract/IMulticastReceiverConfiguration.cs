namespace QUAREVIA.Framework.Core.MulticasterContract
{
    using System.Collections.Generic;
    using System.Net;

    using QUAREVIA.Framework.Domain.DataContract.Communication;

    /// <summary>
    /// Configuration of a received multicast group.
    /// </summary>
    public interface IMulticastReceiverConfiguration
    {
        /// <summary>Id of the group.</summary>
        int MulticastGroupId { get; }

        /// <summary>Type of the group.</summary>
        MulticastGroupType MulticastGroupType { get; }

        /// <summary>Network interfaces the group is received on.</summary>
        IList<IPAddress> InterfaceAddresses { get; }

        /// <summary>Multicast address of the group.</summary>
        IPAddress MulticastIP { get; }

        /// <summary>Port of the group.</summary>
        int PortNumber { get; }

        /// <summary>Receive buffer size in bytes.</summary>
        int BufferSize { get; }

        /// <summary>Kind of payload the group carries.</summary>
        PayloadDataType ExpectedPayloadDataType { get; }
    }
}
