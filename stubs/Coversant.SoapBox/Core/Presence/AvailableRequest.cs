// Stand-in for Coversant.SoapBox.Core.Presence.AvailableRequest (Coversant.SoapBox): a presence without type: the sender is available.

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
    }
}
