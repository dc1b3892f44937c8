// Stand-in for Coversant.SoapBox.Core.IQ.Roster.RosterRemove (Coversant.SoapBox): removes a contact
// from the roster (RFC 6121 roster set with subscription "remove").

using System.Xml;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ.Roster
{
    /// <summary>
    /// A roster set that removes one item.
    /// </summary>
    public sealed class RosterRemove : IQSetPacket
    {
        private readonly JabberID _jid;
        private readonly string _name;

        /// <param name="jid">The contact.</param>
        /// <param name="name">The contact's name in the roster.</param>
        public RosterRemove(JabberID jid, string name)
            : base(RosterRequest.ROSTER_NAMESPACE, "query")
        {
            _jid = jid;
            _name = name;
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement query = PayloadOf(properties);
            XmlElement item = (XmlElement)query.AppendChild(query.OwnerDocument.CreateElement("item", RosterRequest.ROSTER_NAMESPACE));
            item.SetAttribute("jid", _jid.JabberIDNoResource);
            if (!string.IsNullOrEmpty(_name))
                item.SetAttribute("name", _name);
            item.SetAttribute("subscription", "remove");
        }
    }
}
