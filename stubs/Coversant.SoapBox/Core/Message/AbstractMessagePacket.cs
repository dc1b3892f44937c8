// Stand-in for Coversant.SoapBox.Core.Message.AbstractMessagePacket (Coversant.SoapBox): the base of
// message stanzas, with their subjects and bodies by language (xml:lang) and their thread.

using System.Collections.Generic;
using System.Xml;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Message
{
    /// <summary>
    /// A message stanza.
    /// </summary>
    public abstract class AbstractMessagePacket : Packet
    {
        private readonly Dictionary<string, string> _subjectsByCulture = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _bodiesByCulture = new Dictionary<string, string>();

        internal AbstractMessagePacket()
        {
        }

        /// <summary>
        /// The subjects keyed by language; the key "" holds the one without a language.
        /// </summary>
        public Dictionary<string, string> SubjectsByCulture
        {
            get { return _subjectsByCulture; }
        }

        /// <summary>
        /// The bodies keyed by language; the key "" holds the one without a language.
        /// </summary>
        public Dictionary<string, string> BodiesByCulture
        {
            get { return _bodiesByCulture; }
        }

        /// <summary>
        /// The subject without a language (or the first one); setting null removes it.
        /// </summary>
        public string Subject
        {
            get { return GetByCulture(_subjectsByCulture); }
            set { SetByCulture(_subjectsByCulture, value); }
        }

        /// <summary>
        /// The body without a language (or the first one); setting null removes it.
        /// </summary>
        public string Body
        {
            get { return GetByCulture(_bodiesByCulture); }
            set { SetByCulture(_bodiesByCulture, value); }
        }

        public string Thread { get; set; }

        internal override string StanzaName
        {
            get { return "message"; }
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement message = FindStanza(properties, StanzaName);
            appendByCulture(message, "subject", _subjectsByCulture);
            appendByCulture(message, "body", _bodiesByCulture);
            if (!string.IsNullOrEmpty(Thread))
                message.AppendChild(message.OwnerDocument.CreateElement("thread", message.NamespaceURI)).InnerText = Thread;
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            XmlElement message = FindStanza(properties, StanzaName);
            _subjectsByCulture.Clear();
            _bodiesByCulture.Clear();
            Thread = null;
            foreach (XmlNode child in message.ChildNodes)
            {
                var element = child as XmlElement;
                if (element == null || element.NamespaceURI != message.NamespaceURI)
                    continue;
                if (element.LocalName == "subject")
                    _subjectsByCulture[element.GetAttribute("xml:lang")] = element.InnerText;
                else if (element.LocalName == "body")
                    _bodiesByCulture[element.GetAttribute("xml:lang")] = element.InnerText;
                else if (element.LocalName == "thread")
                    Thread = element.InnerText;
            }
        }

        internal static string GetByCulture(Dictionary<string, string> byCulture)
        {
            string text;
            if (byCulture.TryGetValue(string.Empty, out text))
                return text;
            foreach (string first in byCulture.Values)
                return first;
            return null;
        }

        internal static void SetByCulture(Dictionary<string, string> byCulture, string text)
        {
            if (text == null)
                byCulture.Remove(string.Empty);
            else
                byCulture[string.Empty] = text;
        }

        private static void appendByCulture(XmlElement message, string name, Dictionary<string, string> byCulture)
        {
            foreach (KeyValuePair<string, string> item in byCulture)
            {
                XmlElement element = message.OwnerDocument.CreateElement(name, message.NamespaceURI);
                if (item.Key.Length > 0)
                    element.SetAttribute("xml:lang", item.Key);
                element.InnerText = item.Value;
                message.AppendChild(element);
            }
        }
    }
}
