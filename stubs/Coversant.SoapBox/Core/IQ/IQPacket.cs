// Part of the stand-in for Coversant.SoapBox (Coversant.SoapBox): the common base of the IQ
// packets. An IQ carries at most one payload element, named by its name and namespace, which
// derived packets fill with their own children.

using System;
using System.Xml;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ
{
    /// <summary>
    /// An iq stanza with its payload element.
    /// </summary>
    public abstract class IQPacket : Packet
    {
        internal IQPacket(string payloadNamespace, string payloadName, Type responseType, JabberID to)
        {
            PayloadNamespace = payloadNamespace;
            PayloadName = payloadName;
            ResponseType = responseType;
            To = to;
        }

        /// <summary>
        /// The local name of the payload element, or null for an IQ without payload.
        /// </summary>
        internal string PayloadName { get; private set; }

        internal string PayloadNamespace { get; private set; }

        /// <summary>
        /// The packet type an answer to this request is read into when its payload matches no
        /// registered type.
        /// </summary>
        internal Type ResponseType { get; private set; }

        internal override string StanzaName
        {
            get { return "iq"; }
        }

        /// <summary>
        /// Writes the iq element and its empty payload element.
        /// </summary>
        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            if (PayloadName != null)
            {
                XmlElement iq = FindStanza(properties, StanzaName);
                iq.AppendChild(iq.OwnerDocument.CreateElement(PayloadName, PayloadNamespace));
            }
        }

        /// <summary>
        /// Reads the iq element and the name of its payload element.
        /// </summary>
        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            XmlElement payload = FindPayload(FindStanza(properties, StanzaName));
            if (payload != null)
            {
                PayloadName = payload.LocalName;
                PayloadNamespace = payload.NamespaceURI;
            }
        }

        /// <summary>
        /// The payload element of <paramref name="iq"/>: its first child element other than an error.
        /// </summary>
        internal static XmlElement FindPayload(XmlElement iq)
        {
            foreach (XmlNode child in iq.ChildNodes)
            {
                var element = child as XmlElement;
                if (element != null && element.LocalName != "error")
                    return element;
            }
            return null;
        }

        /// <summary>
        /// The payload element of this packet inside <paramref name="properties"/>.
        /// </summary>
        internal XmlElement PayloadOf(XmlNode properties)
        {
            XmlElement iq = FindStanza(properties, StanzaName);
            return iq == null ? null : iq[PayloadName, PayloadNamespace];
        }
    }
}
