// Stand-in for Coversant.SoapBox.Core.Bytestreams.BytestreamPacketEventArgs (Coversant.SoapBox):
// the packet, stream and outcome reported before and after a packet is sent over a bytestream.

using System;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core.Message;

namespace Coversant.SoapBox.Core.Bytestreams
{
    /// <summary>
    /// Data of DirectConnectBytestreamManager.BeforePacketSend and AfterPacketSend.
    /// </summary>
    public class BytestreamPacketEventArgs : EventArgs
    {
        internal BytestreamPacketEventArgs(AbstractMessagePacket packet, DirectConnectBytestream stream, BytestreamPacketStatus? packetStatus)
        {
            Packet = packet;
            Stream = stream;
            PacketStatus = packetStatus;
        }

        public AbstractMessagePacket Packet { get; private set; }

        public DirectConnectBytestream Stream { get; private set; }

        /// <summary>
        /// How the sending ended; null before it ends.
        /// </summary>
        public BytestreamPacketStatus? PacketStatus { get; private set; }

        /// <summary>
        /// The address the packet goes to.
        /// </summary>
        public JabberID Receiver
        {
            get { return Packet.To; }
        }
    }
}
