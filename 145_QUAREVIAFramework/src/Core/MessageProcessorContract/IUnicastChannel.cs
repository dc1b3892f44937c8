namespace QUAREVIA.Framework.Core.MessageProcessorContract
{
    using System;

    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.UnicasterContract;
    using QUAREVIA.Framework.Domain.DataContract.Communication;

    /// <summary>
    /// A unicast (TCP) channel to another system.
    /// </summary>
    public interface IUnicastChannel
    {
        /// <summary>Raised when the channel is closed.</summary>
        event EventHandler<ChannelClosedEventArgs> OnClose;

        /// <summary>Raised when the connection quality (state) changes.</summary>
        event EventHandler<ChannelQualityEventArgs> OnConnectionQuality;

        /// <summary>Raised on the steps of a failover to another server.</summary>
        event EventHandler<ChannelFailoverEventArgs> OnFailover;

        /// <summary>State of the connection.</summary>
        ConnectionStatus ConnectionState { get; }

        /// <summary>Type of the system at the other end.</summary>
        SystemTypeCode EndPointSystemType { get; }

        /// <summary>Sends a serialized message.</summary>
        void SendMessage(byte[] message, PayloadDataType payloadDataType);
    }
}
