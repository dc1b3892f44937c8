// Stand-in for Coversant.SoapBox.Core.IQ.IQResultPacket (Coversant.SoapBox): an iq of type
// "result", the answer to a get or set. Built for a request, it takes the request's id and is
// addressed back to the request's sender.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ
{
    /// <summary>
    /// An answer (iq type "result").
    /// </summary>
    public abstract class IQResultPacket : IQPacket
    {
        protected IQResultPacket(string queryNamespace)
            : base(queryNamespace, "query", null, null)
        {
        }

        /// <summary>
        /// The answer to <paramref name="request"/>.
        /// </summary>
        protected IQResultPacket(string queryNamespace, Packet request)
            : this(queryNamespace, "query", request)
        {
        }

        /// <summary>
        /// An answer whose payload element has another name than "query", or none when
        /// <paramref name="payloadName"/> is null; <paramref name="request"/> may be null.
        /// </summary>
        internal IQResultPacket(string payloadNamespace, string payloadName, Packet request)
            : base(payloadNamespace, payloadName, null, null)
        {
            if (request != null)
            {
                ID = request.ID;
                To = request.From;
                From = request.To;
            }
        }

        internal override string StanzaType
        {
            get { return "result"; }
        }
    }
}
