// Stand-in for Coversant.SoapBox.Core.Message.MessagePacket (Coversant.SoapBox): a message stanza of
// type "normal" (or any type without a packet class of its own); the base of chat and headline
// messages.

namespace Coversant.SoapBox.Core.Message
{
    /// <summary>
    /// A text message.
    /// </summary>
    public class MessagePacket : AbstractMessagePacket
    {
        internal MessagePacket()
        {
        }

        internal override string StanzaType
        {
            get { return "normal"; }
        }
    }
}
