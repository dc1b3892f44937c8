namespace QUAREVIA.Framework.Service.Queuing
{
    using System;

    using QUAREVIA.Framework.Domain.DataContract;

    /// <summary>
    /// A request message carrying data of type <typeparamref name="TRequestData"/>, with the
    /// sender's identity and, for a request forwarded upstream, the original request.
    /// </summary>
    public class Request<TRequestData> : IRequestMessage where TRequestData : ISerializable
    {
        /// <summary>
        /// Creates a request of a client's login session.
        /// </summary>
        public Request(int systemId, int loginSessionId, Guid loginSessionToken, TRequestData requestData)
        {
            MessageId = MessageIdGenerator.Next();
            SystemId = systemId;
            LoginSessionId = loginSessionId;
            LoginSessionToken = loginSessionToken;
            RequestData = requestData;
        }

        /// <summary>
        /// Creates a request forwarded upstream on behalf of <paramref name="originalRequest"/>.
        /// </summary>
        public Request(int systemId, Guid loginSessionToken, TRequestData requestData, IRequestMessage originalRequest)
            : this(systemId, 0, loginSessionToken, requestData)
        {
            OriginalRequest = originalRequest;
        }

        /// <inheritdoc />
        public uint MessageId { get; private set; }

        /// <summary>Id of the sending system.</summary>
        public int SystemId { get; private set; }

        /// <summary>Id of the sender's login session.</summary>
        public int LoginSessionId { get; private set; }

        /// <summary>Token of the sender's login session.</summary>
        public Guid LoginSessionToken { get; private set; }

        /// <summary>The request data.</summary>
        public TRequestData RequestData { get; private set; }

        /// <summary>The request this one was forwarded for, or null.</summary>
        public IRequestMessage OriginalRequest { get; private set; }
    }
}
