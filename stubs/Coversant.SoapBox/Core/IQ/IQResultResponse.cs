// Stand-in for Coversant.SoapBox.Core.IQ.IQResultResponse (Coversant.SoapBox): a received iq
// "result" whose payload no registered packet type claims; also the empty answer this library
// sends to accept a request.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ
{
    /// <summary>
    /// Any iq "result"; packet types registered under it take priority.
    /// </summary>
    public sealed class IQResultResponse : IQResultPacket
    {
        internal IQResultResponse()
            : base(null, null, null)
        {
        }

        /// <summary>
        /// An empty answer to <paramref name="request"/>.
        /// </summary>
        internal IQResultResponse(Packet request)
            : base(null, null, request)
        {
        }
    }
}
