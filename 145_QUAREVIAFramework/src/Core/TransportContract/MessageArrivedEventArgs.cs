namespace QUAREVIA.Framework.Core.TransportContract
{
    using System;

    using QUAREVIA.Framework.Domain.DataContract.Communication;

    /// <summary>
    /// A serialized message that arrived.
    /// </summary>
    public class MessageArrivedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public MessageArrivedEventArgs(byte[] message, PayloadDataType payloadDataType, int sourceId)
        {
            Message = message;
            PayloadDataType = payloadDataType;
            SourceId = sourceId;
        }

        /// <summary>The message bytes.</summary>
        public byte[] Message { get; private set; }

        /// <summary>Kind of the payload.</summary>
        public PayloadDataType PayloadDataType { get; private set; }

        /// <summary>Id of the sender (channel or group).</summary>
        public int SourceId { get; private set; }
    }
}
