// Stand-in for Coversant.SoapBox.Core.Message.HeadlineMessagePacket (Coversant.SoapBox): a message
// of type "headline", a notice that expects no reply.

namespace Coversant.SoapBox.Core.Message
{
    /// <summary>
    /// A headline message.
    /// </summary>
    public class HeadlineMessagePacket : MessagePacket
    {
        public HeadlineMessagePacket()
        {
        }

        internal override string StanzaType
        {
            get { return "headline"; }
        }
    }
}
