// Stand-in for Coversant.SoapBox.Base.Packet (Coversant.SoapBox): the base of every XMPP stanza.
// A packet writes itself into XML (GetProperties) and reads itself back from XML (SetProperties);
// the XML is an XmlDocument whose root is the stanza element (iq, message or presence).

using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using Coversant.SoapBox.Core.Extensions;

namespace Coversant.SoapBox.Base
{
    /// <summary>
    /// An XMPP stanza with its addresses, id and extensions.
    /// </summary>
    public abstract class Packet
    {
        private static long _lastId;

        private readonly PacketExtensionCollection _extensions = new PacketExtensionCollection();

        internal Packet()
        {
            ID = "sbx" + Interlocked.Increment(ref _lastId).ToString(CultureInfo.InvariantCulture);
        }

        public JabberID To { get; set; }

        public JabberID From { get; set; }

        /// <summary>
        /// The stanza id; each new packet gets a unique one.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// The extensions found on a received stanza (a delay stamp, for example).
        /// </summary>
        public PacketExtensionCollection Extensions
        {
            get { return _extensions; }
        }

        /// <summary>
        /// The name of the stanza element: iq, message or presence.
        /// </summary>
        internal abstract string StanzaName { get; }

        /// <summary>
        /// The type attribute written for the stanza, or null for none.
        /// </summary>
        internal virtual string StanzaType
        {
            get { return null; }
        }

        /// <summary>
        /// A new empty packet of this kind, which SetProperties then fills from received XML.
        /// </summary>
        public virtual Packet CreateInstance()
        {
            return (Packet)Activator.CreateInstance(GetType(), true);
        }

        /// <summary>
        /// Writes the stanza element with its addresses, id and type under <paramref name="properties"/>
        /// (an XmlDocument or an element); derived packets add their children after calling this.
        /// </summary>
        public virtual void GetProperties(XmlNode properties)
        {
            XmlDocument document = properties as XmlDocument ?? properties.OwnerDocument;
            XmlElement stanza = document.CreateElement(StanzaName);
            properties.AppendChild(stanza);
            if (To != null)
                stanza.SetAttribute("to", To.FullJabberID);
            if (From != null)
                stanza.SetAttribute("from", From.FullJabberID);
            if (!string.IsNullOrEmpty(ID))
                stanza.SetAttribute("id", ID);
            if (StanzaType != null)
                stanza.SetAttribute("type", StanzaType);
        }

        /// <summary>
        /// Reads the addresses, id and extensions from the stanza element under <paramref name="properties"/>;
        /// derived packets read their children after calling this.
        /// </summary>
        public virtual void SetProperties(XmlNode properties)
        {
            XmlElement stanza = FindStanza(properties, StanzaName);
            if (stanza == null)
                throw new ArgumentException(string.Format("The XML holds no {0} element.", StanzaName), "properties");
            To = stanza.HasAttribute("to") ? new JabberID(stanza.GetAttribute("to")) : null;
            From = stanza.HasAttribute("from") ? new JabberID(stanza.GetAttribute("from")) : null;
            ID = stanza.HasAttribute("id") ? stanza.GetAttribute("id") : null;

            _extensions.Clear();
            foreach (XmlNode child in stanza.ChildNodes)
            {
                var element = child as XmlElement;
                if (element != null && PacketDelayProperties.IsDelay(element))
                    _extensions.Add(new PacketDelayProperties());
            }
        }

        /// <summary>
        /// The stanza as XML text.
        /// </summary>
        public string GetXML()
        {
            var document = new XmlDocument();
            GetProperties(document);
            return document.DocumentElement.OuterXml;
        }

        /// <summary>
        /// The first child element of <paramref name="properties"/> with the local name <paramref name="name"/>.
        /// </summary>
        internal static XmlElement FindStanza(XmlNode properties, string name)
        {
            foreach (XmlNode child in properties.ChildNodes)
            {
                var element = child as XmlElement;
                if (element != null && element.LocalName == name)
                    return element;
            }
            return null;
        }
    }
}
