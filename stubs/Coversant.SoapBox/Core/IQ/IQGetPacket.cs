// Stand-in for Coversant.SoapBox.Core.IQ.IQGetPacket (Coversant.SoapBox): an iq of type "get", a
// request whose payload is a "query" element in the namespace the derived packet names.

using System;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ
{
    /// <summary>
    /// A request for information (iq type "get").
    /// </summary>
    public abstract class IQGetPacket : IQPacket
    {
        protected IQGetPacket(string queryNamespace)
            : base(queryNamespace, "query", null, null)
        {
        }

        /// <param name="responseType">The packet type the answer is read into.</param>
        protected IQGetPacket(string queryNamespace, Type responseType)
            : base(queryNamespace, "query", responseType, null)
        {
        }

        protected IQGetPacket(string queryNamespace, Type responseType, JabberID to)
            : base(queryNamespace, "query", responseType, to)
        {
        }

        protected IQGetPacket(string queryNamespace, JabberID to)
            : base(queryNamespace, "query", null, to)
        {
        }

        /// <summary>
        /// A request whose payload element has another name than "query".
        /// </summary>
        internal IQGetPacket(string payloadNamespace, string payloadName, JabberID to)
            : base(payloadNamespace, payloadName, null, to)
        {
        }

        internal override string StanzaType
        {
            get { return "get"; }
        }
    }
}
