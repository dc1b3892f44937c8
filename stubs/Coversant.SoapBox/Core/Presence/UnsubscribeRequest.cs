// Stand-in for Coversant.SoapBox.Core.Presence.UnsubscribeRequest (Coversant.SoapBox): a presence of type "unsubscribe": stops seeing a contact's presence.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Presence
{
    /// <summary>
    /// A presence of type "unsubscribe": stops seeing a contact's presence.
    /// </summary>
    public class UnsubscribeRequest : PresencePacket
    {
        internal UnsubscribeRequest()
            : base(null, null)
        {
        }

        /// <param name="to">The address the presence goes to.</param>
        /// <param name="from">The sender's address.</param>
        public UnsubscribeRequest(JabberID to, JabberID from)
            : base(to, from)
        {
        }

        internal override string StanzaType
        {
            get { return "unsubscribe"; }
        }
    }
}
