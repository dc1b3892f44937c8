// Stand-in for Coversant.SoapBox.Core.Presence.ProbeRequest (Coversant.SoapBox): a presence of type "probe": asks for a contact's current presence.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Presence
{
    /// <summary>
    /// A presence of type "probe": asks for a contact's current presence.
    /// </summary>
    public class ProbeRequest : PresencePacket
    {
        internal ProbeRequest()
            : base(null, null)
        {
        }

        /// <param name="to">The address the presence goes to.</param>
        /// <param name="from">The sender's address.</param>
        public ProbeRequest(JabberID to, JabberID from)
            : base(to, from)
        {
        }

        internal override string StanzaType
        {
            get { return "probe"; }
        }
    }
}
