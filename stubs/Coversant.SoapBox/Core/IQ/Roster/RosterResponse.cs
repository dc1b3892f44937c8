// Stand-in for Coversant.SoapBox.Core.IQ.Roster.RosterResponse (Coversant.SoapBox): the roster the
// server sends in answer to a RosterRequest.

using System.Collections.Generic;
using System.Xml;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ.Roster
{
    /// <summary>
    /// The user's roster.
    /// </summary>
    [AsynchronousPacket(typeof(IQResultResponse))]
    public sealed class RosterResponse : IQResultPacket
    {
        private readonly List<RosterItem> _items = new List<RosterItem>();

        internal RosterResponse()
            : base(RosterRequest.ROSTER_NAMESPACE)
        {
        }

        public List<RosterItem> Items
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
                if (item == null || item.LocalName != "item")
                    continue;
                XmlElement group = item["group", RosterRequest.ROSTER_NAMESPACE];
                _items.Add(new RosterItem(new JabberID(item.GetAttribute("jid")), item.GetAttribute("name"),
                    group != null ? group.InnerText : string.Empty,
                    item.HasAttribute("subscription") ? item.GetAttribute("subscription") : "none"));
            }
        }
    }
}
