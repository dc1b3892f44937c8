// Stand-in for Coversant.SoapBox.Core.Presence.UnsubscribedResponse (Coversant.SoapBox): a presence of type "unsubscribed": refuses or cancels a contact's subscription.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Presence
{
    /// <summary>
    /// A presence of type "unsubscribed": refuses or cancels a contact's subscription.
    /// </summary>
    public class UnsubscribedResponse : PresencePacket
    {
        internal UnsubscribedResponse()
            : base(null, null)
        {
        }

        /// <param name="to">The address the presence goes to.</param>
        /// <param name="from">The sender's address.</param>
        public UnsubscribedResponse(JabberID to, JabberID from)
            : base(to, from)
        {
        }

        internal override string StanzaType
        {
            get { return "unsubscribed"; }
        }
    }
}
