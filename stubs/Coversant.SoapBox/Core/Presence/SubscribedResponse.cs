// Stand-in for Coversant.SoapBox.Core.Presence.SubscribedResponse (Coversant.SoapBox): a presence of type "subscribed": allows a contact to see the sender's presence.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Presence
{
    /// <summary>
    /// A presence of type "subscribed": allows a contact to see the sender's presence.
    /// </summary>
    public class SubscribedResponse : PresencePacket
    {
        internal SubscribedResponse()
            : base(null, null)
        {
        }

        /// <param name="to">The address the presence goes to.</param>
        /// <param name="from">The sender's address.</param>
        public SubscribedResponse(JabberID to, JabberID from)
            : base(to, from)
        {
        }

        internal override string StanzaType
        {
            get { return "subscribed"; }
        }
    }
}
