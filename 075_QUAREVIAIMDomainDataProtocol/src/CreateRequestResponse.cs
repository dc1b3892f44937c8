/*
 * The result packet that answers CreateRequestCommand. It carries no payload of its own, and its
 * IQ type is its full type name; the second constructor hands the answered command to the base
 * result packet.
 */
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [AsynchronousPacket(typeof(IQResultResponse))]
    public sealed class CreateRequestResponse : IQResultPacket
    {
        private static readonly string _iqTypeId = typeof(CreateRequestResponse).ToString();

        public CreateRequestResponse()
            : base(_iqTypeId)
        {
        }
        public CreateRequestResponse(CreateRequestCommand request)
            : base(_iqTypeId, request)
        {
        }
    }
}
