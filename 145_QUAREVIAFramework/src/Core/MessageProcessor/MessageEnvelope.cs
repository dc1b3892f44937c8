using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Communication;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.Queuing;

namespace QUAREVIA.Framework.Core.MessageProcessor
{
    /// <summary>
    /// One message as it travels over a unicast channel: its kind (a request, the response to a
    /// request, or an unsolicited message), the request's identity and the message data, written
    /// through the <see cref="SerializationFactory"/> so that the receiver creates the same type.
    /// </summary>
    /// <remarks>
    /// As an <see cref="IRequestMessage"/> the envelope stands for the request it carries or, for a
    /// response, for the request the response answers; <see cref="MessageId"/> is that request's id.
    /// </remarks>
    public sealed class MessageEnvelope : IRequestMessage
    {
        /// <summary>Kind of an envelope carrying a <see cref="Request{TRequestData}"/>.</summary>
        public const byte REQUEST = 1;

        /// <summary>Kind of an envelope carrying a <see cref="Response{TResponseData}"/>.</summary>
        public const byte RESPONSE = 2;

        /// <summary>Kind of an envelope carrying an unsolicited message.</summary>
        public const byte MESSAGE = 3;

        /// <summary>Creates an envelope.</summary>
        public MessageEnvelope(byte kind, uint messageId, int systemId, int loginSessionId, Guid loginSessionToken, ISerializable data)
        {
            Kind = kind;
            MessageId = messageId;
            SystemId = systemId;
            LoginSessionId = loginSessionId;
            LoginSessionToken = loginSessionToken;
            Data = QUAREVIAUtils.EnsureArgumentNotNull(data, "data");
        }

        /// <summary><see cref="REQUEST"/>, <see cref="RESPONSE"/> or <see cref="MESSAGE"/>.</summary>
        public byte Kind { get; private set; }

        /// <summary>Id of the request carried or answered; zero for an unsolicited message.</summary>
        public uint MessageId { get; private set; }

        /// <summary>System id of the requester.</summary>
        public int SystemId { get; private set; }

        /// <summary>Login session of the requester.</summary>
        public int LoginSessionId { get; private set; }

        /// <summary>Login session token of the requester.</summary>
        public Guid LoginSessionToken { get; private set; }

        /// <summary>The request data, response result or message.</summary>
        public ISerializable Data { get; private set; }

        /// <summary>The envelope of <paramref name="request"/>.</summary>
        public static MessageEnvelope FromRequest<TRequestData>(Request<TRequestData> request) where TRequestData : ISerializable
        {
            QUAREVIAUtils.VerifyArgumentNotNull(request, "request");
            return new MessageEnvelope(REQUEST, request.MessageId, request.SystemId, request.LoginSessionId, request.LoginSessionToken, request.RequestData);
        }

        /// <summary>The envelope of <paramref name="response"/>.</summary>
        public static MessageEnvelope FromResponse<TResponseData>(Response<TResponseData> response) where TResponseData : ISerializable
        {
            QUAREVIAUtils.VerifyArgumentNotNull(response, "response");
            return new MessageEnvelope(RESPONSE, response.RequestMessageId, 0, 0, Guid.Empty, response.ResponseResult);
        }

        /// <summary>Writes the envelope.</summary>
        public byte[] ToBytes()
        {
            var writer = new BitWriter();
            writer.WriteByte(Kind);
            writer.WriteUInt(MessageId, 32);
            writer.WriteUInt((uint)SystemId, 32);
            writer.WriteUInt((uint)LoginSessionId, 32);
            writer.WriteCountedByteArray(LoginSessionToken.ToByteArray());
            writer.WriteCountedByteArray(SerializationFactory.SerializeObject(EntireMessageFlags.None,
                SerializationFactory.NewSerializationObject(Data)).Bytes);
            return writer.Bytes;
        }

        /// <summary>Reads an envelope written by <see cref="ToBytes"/>.</summary>
        public static MessageEnvelope FromBytes(byte[] bytes)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(bytes, "bytes");

            var reader = new BitReader(bytes);
            byte kind = reader.ReadByte();
            uint messageId = reader.ReadUInt(32);
            int systemId = (int)reader.ReadUInt(32);
            int loginSessionId = (int)reader.ReadUInt(32);
            var loginSessionToken = new Guid(reader.ReadCountedByteArray());
            ISerializable data = SerializationFactory.DeserializeObject(new BitReader(reader.ReadCountedByteArray())).SerializationData;
            return new MessageEnvelope(kind, messageId, systemId, loginSessionId, loginSessionToken, data);
        }

        /// <summary>For the log.</summary>
        public override string ToString()
        {
            return string.Format("[{0} #{1}: {2}]", Kind, MessageId, Data);
        }
    }
}
