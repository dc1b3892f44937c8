// Part of the stand-in for Coversant.SoapBox.Core.IQ.Disco (Coversant.SoapBox): asks an entity for
// its identities and features (XEP-0030 disco#info).

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ.Disco
{
    /// <summary>
    /// A disco#info get.
    /// </summary>
    internal sealed class DiscoveryInfoRequest : IQGetPacket
    {
        internal const string INFO_NAMESPACE = "http://jabber.org/protocol/disco#info";

        internal DiscoveryInfoRequest(JabberID to)
            : base(INFO_NAMESPACE, typeof(DiscoveryInfoResponse), to)
        {
        }
    }
}
