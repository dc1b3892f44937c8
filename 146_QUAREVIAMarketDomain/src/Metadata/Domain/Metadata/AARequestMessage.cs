using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Metadata.Domain.Metadata
{
    /// <summary>
    /// A request to the auto-add metadata server: a batch of request elements in XML, sent as a
    /// raw message (message type, requestor type, then the XML text).
    /// </summary>
    public sealed class AARequestMessage
    {
        private readonly MessageType _messageType;
        private readonly RequestorType _requestorType;
        private readonly string _requestsXml;

        /// <summary>
        /// Creates the request.
        /// </summary>
        public AARequestMessage(MessageType messageType, RequestorType requestorType, string requestsXml)
        {
            _messageType = messageType;
            _requestorType = requestorType;
            _requestsXml = QUAREVIAUtils.EnsureArgumentNotNull(requestsXml, "requestsXml");
        }

        /// <summary>
        /// Gets the bytes to send to the server.
        /// </summary>
        public byte[] GetRawMessage()
        {
            var writer = new BitWriter();
            writer.WriteByte((byte)_messageType);
            writer.WriteByte((byte)_requestorType);
            writer.WriteString(_requestsXml);
            return writer.Bytes;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("{0} from requestor {1}: {2} characters of XML", _messageType, (byte)_requestorType, _requestsXml.Length);
        }
    }
}
