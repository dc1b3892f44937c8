// Stand-in for Coversant.SoapBox.Core.Presence.AvailableRequest (Coversant.SoapBox): a presence without type: the sender is available.
// A derived packet may claim an extension element of the presence (see PacketFactory).

namespace Coversant.SoapBox.Core.Presence
{
    /// <summary>
    /// A presence without type: the sender is available.
    /// </summary>
    public class AvailableRequest : PresencePacket
    {
        public AvailableRequest()
            : base(null, null)
        {
        }

        /// <summary>
        /// An available presence that carries the extension element <paramref name="extensionName"/>
        /// in <paramref name="extensionNamespace"/>; registered with AssemblyPacketScanner under
        /// AvailableRequest, the derived packet is what received presences with that element become.
        /// </summary>
        protected AvailableRequest(string extensionNamespace, string extensionName)
            : base(null, null)
        {
            ExtensionNamespace = extensionNamespace;
            ExtensionName = extensionName;
        }

        internal string ExtensionNamespace { get; private set; }

        internal string ExtensionName { get; private set; }
    }
}
