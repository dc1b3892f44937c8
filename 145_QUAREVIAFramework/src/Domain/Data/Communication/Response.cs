using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.Queuing;

namespace QUAREVIA.Framework.Domain.Data.Communication
{
    /// <summary>
    /// A response message carrying the result of a request, with the id of that request.
    /// </summary>
    /// <typeparam name="TResponseData">Type of the result.</typeparam>
    public class Response<TResponseData> : IResponseMessage
        where TResponseData : ISerializable
    {
        private static int _lastMessageId;

        private readonly uint _messageId;
        private readonly uint _requestMessageId;
        private readonly TResponseData _responseResult;

        /// <summary>
        /// Creates the response to a request.
        /// </summary>
        /// <param name="originalRequest">The request answered.</param>
        /// <param name="responseResult">The result.</param>
        public Response(IRequestMessage originalRequest, TResponseData responseResult)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(originalRequest, "originalRequest");

            _messageId = (uint)Interlocked.Increment(ref _lastMessageId);
            _requestMessageId = originalRequest.MessageId;
            _responseResult = responseResult;
        }

        /// <summary>
        /// Gets the id of this message.
        /// </summary>
        public uint MessageId
        {
            get { return _messageId; }
        }

        /// <summary>
        /// Gets the id of the request answered.
        /// </summary>
        public uint RequestMessageId
        {
            get { return _requestMessageId; }
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        public TResponseData ResponseResult
        {
            get { return _responseResult; }
        }
    }
}
