// Stand-in for Coversant.SoapBox.Core.IQ.IQSetPacket (Coversant.SoapBox): an iq of type "set", a
// command whose payload element the derived packet names.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ
{
    /// <summary>
    /// A command (iq type "set").
    /// </summary>
    public abstract class IQSetPacket : IQPacket
    {
        /// <param name="payloadNamespace">The namespace of the payload element.</param>
        /// <param name="payloadName">The local name of the payload element.</param>
        protected IQSetPacket(string payloadNamespace, string payloadName)
            : base(payloadNamespace, payloadName, null, null)
        {
        }

        protected IQSetPacket(string payloadNamespace, string payloadName, JabberID to)
            : base(payloadNamespace, payloadName, null, to)
        {
        }

        internal override string StanzaType
        {
            get { return "set"; }
        }
    }
}
