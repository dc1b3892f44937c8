// Stand-in for Coversant.SoapBox.Core.Presence.UnavailableRequest (Coversant.SoapBox): a presence of type "unavailable": the sender goes offline.

namespace Coversant.SoapBox.Core.Presence
{
    /// <summary>
    /// A presence of type "unavailable": the sender goes offline.
    /// </summary>
    public class UnavailableRequest : PresencePacket
    {
        public UnavailableRequest()
            : base(null, null)
        {
        }

        internal override string StanzaType
        {
            get { return "unavailable"; }
        }
    }
}
