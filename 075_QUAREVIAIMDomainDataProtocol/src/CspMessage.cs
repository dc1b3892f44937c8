/*
 * A Message from a CSP tied to a client request, with the request id kept in the inherited
 * ThreadId. Every constructor ends at the six-argument one: the four-argument form generates a
 * Guid message id, and both shorter forms stamp the current UTC time.
 */
using System;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	[Serializable]
    public sealed class CspMessage : Message
    {
        public const string CSP_MSG_TYPE = "CspMessage";
        public CspMessage(string to, string from, string text, string messageId, string requestId)
            : this(to, from, text, messageId, DateTime.UtcNow, requestId)
        {
        }
        public CspMessage(string to, string from, string text, string requestId)
            : this(to, from, text, Guid.NewGuid().ToString(), DateTime.UtcNow, requestId)
        {
        }
        public CspMessage(string to, string from, string text, string messageId, DateTime time, string requestId)
            : base(to, from, text, messageId, time)
        {
            ThreadId = requestId;
        }
        public string RequestId
        {
            get
            {
                // Reads ThreadId, so a later assignment to ThreadId also changes RequestId.
                return ThreadId;
            }
        }
    }
}
