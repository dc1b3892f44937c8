// Part of the stand-in for Coversant.SoapBox.Core.IQ.Disco (Coversant.SoapBox): asks an entity for
// the entities it hosts (XEP-0030 disco#items).

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ.Disco
{
    /// <summary>
    /// A disco#items get.
    /// </summary>
    internal sealed class DiscoveryItemsRequest : IQGetPacket
    {
        internal const string ITEMS_NAMESPACE = "http://jabber.org/protocol/disco#items";

        internal DiscoveryItemsRequest(JabberID to)
            : base(ITEMS_NAMESPACE, typeof(DiscoveryItemsResponse), to)
        {
        }
    }
}
