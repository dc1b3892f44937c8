// Part of the stand-in for Coversant.SoapBox (Coversant.SoapBox): the common base of the presence
// stanzas; each derived packet stands for one presence type.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Presence
{
    /// <summary>
    /// A presence stanza.
    /// </summary>
    public abstract class PresencePacket : Packet
    {
        internal PresencePacket(JabberID to, JabberID from)
        {
            To = to;
            From = from;
        }

        internal override string StanzaName
        {
            get { return "presence"; }
        }
    }
}
