// Stand-in for Coversant.SoapBox.Core.IQ.Roster.RosterChange (Coversant.SoapBox): adds a contact to
// the roster or changes its name and group (RFC 6121 roster set).

using System.Xml;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ.Roster
{
    /// <summary>
    /// A roster set of one item.
    /// </summary>
    public sealed class RosterChange : IQSetPacket
    {
        private readonly JabberID _jid;
        private readonly string _name;
        private readonly string _group;

        /// <param name="jid">The contact.</param>
        /// <param name="name">The contact's name in the roster.</param>
        /// <param name="group">The contact's group; empty for none.</param>
        public RosterChange(JabberID jid, string name, string group)
            : base(RosterRequest.ROSTER_NAMESPACE, "query")
        {
            _jid = jid;
            _name = name;
            _group = group;
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement query = PayloadOf(properties);
            XmlElement item = (XmlElement)query.AppendChild(query.OwnerDocument.CreateElement("item", RosterRequest.ROSTER_NAMESPACE));
            item.SetAttribute("jid", _jid.JabberIDNoResource);
            if (!string.IsNullOrEmpty(_name))
                item.SetAttribute("name", _name);
            if (!string.IsNullOrEmpty(_group))
                item.AppendChild(query.OwnerDocument.CreateElement("group", RosterRequest.ROSTER_NAMESPACE)).InnerText = _group;
        }
    }
}
