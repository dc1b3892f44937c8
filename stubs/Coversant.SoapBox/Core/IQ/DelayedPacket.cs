// Stand-in for Coversant.SoapBox.Core.IQ.DelayedPacket (Coversant.SoapBox): a stanza kept for
// later delivery, as its recipient's address and its XML. It is serializable so that it can be
// carried inside another packet.

using System;

namespace Coversant.SoapBox.Core.IQ
{
    /// <summary>
    /// A stanza held back for later delivery.
    /// </summary>
    [Serializable]
    public sealed class DelayedPacket
    {
        private readonly string _to;
        private readonly string _packetXml;

        /// <param name="to">The full address the stanza goes to.</param>
        /// <param name="packetXml">The stanza's XML.</param>
        public DelayedPacket(string to, string packetXml)
        {
            _to = to;
            _packetXml = packetXml;
        }
    }
}
