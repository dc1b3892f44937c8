// Stand-in for Coversant.SoapBox.Core.IQ.Disco.DiscoveryInfoResponse (Coversant.SoapBox): the
// identities an entity reports for a disco#info request (XEP-0030).

using System.Collections.Generic;
using System.Xml;

namespace Coversant.SoapBox.Core.IQ.Disco
{
    /// <summary>
    /// A disco#info result.
    /// </summary>
    [AsynchronousPacket(typeof(IQResultResponse))]
    public sealed class DiscoveryInfoResponse : IQResultPacket
    {
        private readonly List<KeyValuePair<string, string>> _identities = new List<KeyValuePair<string, string>>();

        internal DiscoveryInfoResponse()
            : base(DiscoveryInfoRequest.INFO_NAMESPACE)
        {
        }

        /// <summary>
        /// Whether the entity has an identity of <paramref name="category"/> and <paramref name="type"/>.
        /// </summary>
        internal bool HasIdentity(string category, string type)
        {
            return _identities.Contains(new KeyValuePair<string, string>(category, type));
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            _identities.Clear();
            foreach (XmlNode node in PayloadOf(properties).ChildNodes)
            {
                var identity = node as XmlElement;
                if (identity != null && identity.LocalName == "identity")
                    _identities.Add(new KeyValuePair<string, string>(identity.GetAttribute("category"), identity.GetAttribute("type")));
            }
        }
    }
}
