// Stand-in for Coversant.SoapBox.Core.Message.ChatMessagePacket (Coversant.SoapBox): a message of
// type "chat", with its chat state (XEP-0085) and a rich-text body by language (XEP-0071; the rich
// text travels as the text of the XHTML body).

using System.Collections.Generic;
using System.Xml;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Message
{
    /// <summary>
    /// A chat message.
    /// </summary>
    public class ChatMessagePacket : MessagePacket
    {
        private const string CHAT_STATES_NAMESPACE = "http://jabber.org/protocol/chatstates";
        private const string XHTML_IM_NAMESPACE = "http://jabber.org/protocol/xhtml-im";
        private const string XHTML_NAMESPACE = "http://www.w3.org/1999/xhtml";

        private readonly Dictionary<string, string> _richTextByCulture = new Dictionary<string, string>();

        internal ChatMessagePacket()
        {
        }

        public ChatMessagePacket(JabberID to)
        {
            To = to;
        }

        public ChatMessagePacket(JabberID to, JabberID from)
        {
            To = to;
            From = from;
        }

        /// <summary>
        /// The chat state; None for a received message without one.
        /// </summary>
        public ChatStateNotificationsEnum ChatStateNotification { get; set; }

        /// <summary>
        /// The rich-text bodies keyed by language.
        /// </summary>
        public Dictionary<string, string> RichTextByCulture
        {
            get { return _richTextByCulture; }
        }

        /// <summary>
        /// The rich-text body without a language (or the first one).
        /// </summary>
        public string RichTextBody
        {
            get { return GetByCulture(_richTextByCulture); }
            set { SetByCulture(_richTextByCulture, value); }
        }

        internal override string StanzaType
        {
            get { return "chat"; }
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement message = FindStanza(properties, StanzaName);
            XmlDocument document = message.OwnerDocument;
            if (_richTextByCulture.Count > 0)
            {
                XmlElement html = document.CreateElement("html", XHTML_IM_NAMESPACE);
                foreach (KeyValuePair<string, string> item in _richTextByCulture)
                {
                    XmlElement body = document.CreateElement("body", XHTML_NAMESPACE);
                    if (item.Key.Length > 0)
                        body.SetAttribute("xml:lang", item.Key);
                    body.InnerText = item.Value;
                    html.AppendChild(body);
                }
                message.AppendChild(html);
            }
            message.AppendChild(document.CreateElement(ChatStateNotification == ChatStateNotificationsEnum.Composing ? "composing" : "active", CHAT_STATES_NAMESPACE));
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            XmlElement message = FindStanza(properties, StanzaName);
            ChatStateNotification = message["composing", CHAT_STATES_NAMESPACE] != null
                ? ChatStateNotificationsEnum.Composing
                : ChatStateNotificationsEnum.None;
            _richTextByCulture.Clear();
            XmlElement html = message["html", XHTML_IM_NAMESPACE];
            if (html != null)
            {
                foreach (XmlNode child in html.ChildNodes)
                {
                    if (child is XmlElement && child.LocalName == "body")
                        _richTextByCulture[((XmlElement)child).GetAttribute("xml:lang")] = child.InnerText;
                }
            }
        }
    }
}
