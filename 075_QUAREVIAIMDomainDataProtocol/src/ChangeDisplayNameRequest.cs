using System;
using System.Xml;

using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.Presence;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    /// <summary>
    /// The user's available presence with the display name the user chose, as a user nickname
    /// (XEP-0172). Sent without an address, the server hands it to every contact, who takes the
    /// name for the sender and the sender as available.
    /// </summary>
    [AsynchronousPacket(typeof(AvailableRequest))]
    public sealed class ChangeDisplayNameRequest : AvailableRequest
    {
        private const string NICK_NAMESPACE = "http://jabber.org/protocol/nick";
        private const string NICK_ELEMENT = "nick";

        private string _displayName = String.Empty;

        public ChangeDisplayNameRequest()
            : base(NICK_NAMESPACE, NICK_ELEMENT)
        {
        }

        public ChangeDisplayNameRequest(string displayName)
            : base(NICK_NAMESPACE, NICK_ELEMENT)
        {
            _displayName = displayName ?? String.Empty;
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement presence = properties["presence"];
            presence.AppendChild(presence.OwnerDocument.CreateElement(NICK_ELEMENT, NICK_NAMESPACE)).InnerText = _displayName;
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            XmlElement nick = properties["presence"][NICK_ELEMENT, NICK_NAMESPACE];
            _displayName = nick != null ? nick.InnerText : String.Empty;
        }
    }
}
