// Part of the stand-in for Coversant.SoapBox.Core.IQ.Disco (Coversant.SoapBox): the entities an
// entity lists for a disco#items request (XEP-0030).

using System.Collections.Generic;
using System.Xml;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ.Disco
{
    /// <summary>
    /// A disco#items result.
    /// </summary>
    [AsynchronousPacket(typeof(IQResultResponse))]
    internal sealed class DiscoveryItemsResponse : IQResultPacket
    {
        private readonly List<JabberID> _items = new List<JabberID>();

        internal DiscoveryItemsResponse()
            : base(DiscoveryItemsRequest.ITEMS_NAMESPACE)
        {
        }

        internal List<JabberID> Items
        {
            get { return _items; }
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            _items.Clear();
            foreach (XmlNode node in PayloadOf(properties).ChildNodes)
            {
                var item = node as XmlElement;
                if (item != null && item.LocalName == "item")
                    _items.Add(new JabberID(item.GetAttribute("jid")));
            }
        }
    }
}
