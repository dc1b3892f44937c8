// Stand-in for Coversant.SoapBox.Core.IQ.Disco.Discovery (Coversant.SoapBox): service discovery
// (XEP-0030) over a session.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ.Disco
{
    /// <summary>
    /// Service discovery helpers.
    /// </summary>
    public static class Discovery
    {
        /// <summary>
        /// Asks <paramref name="rootJID"/> and then each entity it lists for their identities, and
        /// returns the first answer with an identity of <paramref name="category"/> and
        /// <paramref name="type"/>; null when none has one.
        /// </summary>
        public static DiscoveryInfoResponse FindFirstCategoryAndType(Session session, string category, string type, JabberID rootJID)
        {
            var rootInfo = session.Send(new DiscoveryInfoRequest(rootJID)) as DiscoveryInfoResponse;
            if (rootInfo != null && rootInfo.HasIdentity(category, type))
                return rootInfo;

            var items = session.Send(new DiscoveryItemsRequest(rootJID)) as DiscoveryItemsResponse;
            if (items == null)
                return null;
            foreach (JabberID item in items.Items)
            {
                var info = session.Send(new DiscoveryInfoRequest(item)) as DiscoveryInfoResponse;
                if (info != null && info.HasIdentity(category, type))
                    return info;
            }
            return null;
        }
    }
}
