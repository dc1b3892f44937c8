// Stand-in for Coversant.SoapBox.Core.Extensions.PacketDelayProperties (Coversant.SoapBox): marks a
// stanza that the server delivers late, for example a message kept while the user was offline
// (XEP-0203 urn:xmpp:delay, or the older XEP-0091 jabber:x:delay).

using System.Xml;

namespace Coversant.SoapBox.Core.Extensions
{
    /// <summary>
    /// The delay stamp found on a received stanza.
    /// </summary>
    public sealed class PacketDelayProperties
    {
        private const string DELAY_NAMESPACE = "urn:xmpp:delay";
        private const string LEGACY_DELAY_NAMESPACE = "jabber:x:delay";

        internal PacketDelayProperties()
        {
        }

        /// <summary>
        /// Whether <paramref name="element"/>, a child of a stanza, is a delay stamp.
        /// </summary>
        internal static bool IsDelay(XmlElement element)
        {
            return (element.LocalName == "delay" && element.NamespaceURI == DELAY_NAMESPACE)
                || (element.LocalName == "x" && element.NamespaceURI == LEGACY_DELAY_NAMESPACE);
        }
    }
}
