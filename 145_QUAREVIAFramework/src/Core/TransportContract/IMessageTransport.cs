namespace QUAREVIA.Framework.Core.TransportContract
{
    using System;

    using QUAREVIA.Framework.Domain.DataContract.Communication;

    /// <summary>
    /// Carries messages, serialized or as objects, to the receivers subscribed to its events.
    /// </summary>
    public interface IMessageTransport
    {
        /// <summary>
        /// Raised when a serialized message arrives.
        /// </summary>
        event EventHandler<MessageArrivedEventArgs> OnMessageArrived;

        /// <summary>
        /// Raised when a message object arrives.
        /// </summary>
        event EventHandler<ObjectArrivedEventArgs> OnObjectArrived;

        /// <summary>
        /// Sends a serialized message.
        /// </summary>
        void SendSerialized(byte[] message, PayloadDataType payloadDataType, int sourceId);

        /// <summary>
        /// Sends a message object.
        /// </summary>
        void SendDeserialized(object message);
    }
}
