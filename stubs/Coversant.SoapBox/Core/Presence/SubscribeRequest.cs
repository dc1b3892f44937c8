// Stand-in for Coversant.SoapBox.Core.Presence.SubscribeRequest (Coversant.SoapBox): a presence of type "subscribe": asks to see a contact's presence.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Presence
{
    /// <summary>
    /// A presence of type "subscribe": asks to see a contact's presence.
    /// </summary>
    public class SubscribeRequest : PresencePacket
    {
        internal SubscribeRequest()
            : base(null, null)
        {
        }

        /// <param name="to">The address the presence goes to.</param>
        /// <param name="from">The sender's address.</param>
        public SubscribeRequest(JabberID to, JabberID from)
            : base(to, from)
        {
        }

        internal override string StanzaType
        {
            get { return "subscribe"; }
        }
    }
}
