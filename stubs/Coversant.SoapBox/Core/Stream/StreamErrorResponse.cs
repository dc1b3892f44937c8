// Stand-in for Coversant.SoapBox.Core.Stream.StreamErrorResponse (Coversant.SoapBox): a stream error
// (RFC 6120 section 4.9) received from the server, just before it closes the stream.

using System;
using System.IO;
using System.Xml;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Stream
{
    /// <summary>
    /// A stream error.
    /// </summary>
    public class StreamErrorResponse : Packet
    {
        private const string STREAM_ERRORS_NAMESPACE = "urn:ietf:params:xml:ns:xmpp-streams";

        internal StreamErrorResponse()
        {
        }

        /// <summary>
        /// The error as an exception: a ConflictStreamException for "conflict", else an IOException
        /// naming the condition.
        /// </summary>
        public Exception UnderlyingException { get; private set; }

        internal override string StanzaName
        {
            get { return "error"; }
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            string condition = "undefined-condition";
            string text = string.Empty;
            foreach (XmlNode node in FindStanza(properties, StanzaName).ChildNodes)
            {
                if (!(node is XmlElement) || node.NamespaceURI != STREAM_ERRORS_NAMESPACE)
                    continue;
                if (node.LocalName == "text")
                    text = node.InnerText;
                else
                    condition = node.LocalName;
            }
            string message = "Stream error: " + condition + (text.Length > 0 ? " (" + text + ")" : string.Empty);
            UnderlyingException = condition == "conflict" ? new ConflictStreamException(message) : new IOException(message);
        }
    }
}
