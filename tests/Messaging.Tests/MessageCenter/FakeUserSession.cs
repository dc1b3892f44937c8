/*
 * Implements IUserSession with only the behaviour the broadcast processor needs. SendAndForget
 * appends to Sent. AddHandler keeps one handler per packet type, and a later registration replaces
 * an earlier one. Receive dispatches on the packet's exact runtime type. Connect marks the session
 * connected and raises ConnectionStatusChanged with a login reason. Members the processor has no
 * use for throw NotSupportedException, so an unexpected call fails the test.
 */
namespace Messaging.Tests.MessageCenter
{
    using System;
    using System.Collections.Generic;

    using Coversant.SoapBox.Base;
    using Coversant.SoapBox.Core.Bytestreams;
    using Coversant.SoapBox.Core.IQ.Disco;
    using Coversant.SoapBox.Core.Message;

    using QUAREVIA.Framework.Service.ApplicationControllerContract;
    using QUAREVIA.IM.Domain.Data;
    using QUAREVIA.IM.Service.ClientContract;
    using QUAREVIA.IM.Service.ClientContract.Events;

    /// <summary>
    /// The messenger's session as the broadcast message processor sees it, without a server: it
    /// records the packets sent and the handlers added, and hands packets to those handlers.
    /// </summary>
    internal sealed class FakeUserSession : IUserSession
    {
        /// <summary>
        /// Kept in sending order; tests index into it and clear it between steps.
        /// </summary>
        public readonly List<Packet> Sent = new List<Packet>();
        /// <summary>
        /// Keyed by exact packet type, so only one handler per type is kept.
        /// </summary>
        public readonly Dictionary<Type, PacketFactory.PacketReceivedDelegate> Handlers = new Dictionary<Type, PacketFactory.PacketReceivedDelegate>();

        /// <summary>
        /// Connect invokes this without a null check, so a subscriber, the processor, must exist
        /// before Connect is called.
        /// </summary>
        public event EventHandler<ConnectionStatusChangedEventArgs> ConnectionStatusChanged;
        public event EventHandler<UserStatusChangedEventArgs> UserStatusChanged;
        public event EventHandler UserRoleChanged;

        public string Domain { get { return "localhost"; } }
        public JabberID ClientJID { get; set; }
        public string Resource { get; set; }
        public UserRole UserRole { get; set; }
        public bool IsConnected { get; private set; }
        public ConnectionOptions ServerInformation { get; private set; }
        public UserStatus UserStatus { get; set; }
        /// <summary>
        /// Authentication simply mirrors the connected flag.
        /// </summary>
        public bool IsAuthenticated { get { return IsConnected; } }
        public User User { get { return null; } }

        public FakeUserSession()
        {
            // Includes a resource; the processor's cached-messages request uses this full JID as
            // its From.
            ClientJID = new JabberID("alice@localhost/QUAREVIAMessageCenterClient");
            ServerInformation = new ConnectionOptions { XMPPDomain = "localhost" };
        }

        public void Connect()
        {
            IsConnected = true;
            ConnectionStatusChanged(this, new ConnectionStatusChangedEventArgs(true, StatusChangeReason.Login));
        }

        /// <summary>Hands a packet to the handler added for its type, as the session's reader does.</summary>
        public void Receive(Packet packet)
        {
            // A packet type with no registered handler throws KeyNotFoundException, and a subclass
            // does not reach a handler added for its base type.
            Handlers[packet.GetType()](packet);
        }

        public void SendAndForget(Packet p) { Sent.Add(p); }
        public void AddHandler(Type packetType, PacketFactory.PacketReceivedDelegate handler) { Handlers[packetType] = handler; }
        /// <summary>
        /// Removes by type alone and ignores which handler is passed.
        /// </summary>
        public void RemoveHandler(Type packetType, PacketFactory.PacketReceivedDelegate handler) { Handlers.Remove(packetType); }

        public JabberID GetUserJabberID(string userId) { throw new NotSupportedException(); }
        public void AnnounceCurrentUserStatus() { throw new NotSupportedException(); }
        public void SetRedirector(string hostname, ushort port) { throw new NotSupportedException(); }
        public void Login(string userName, string password) { throw new NotSupportedException(); }
        public void Logout() { throw new NotSupportedException(); }
        public Packet Send(Packet packet) { throw new NotSupportedException(); }
        public bool IsSessionValid() { return IsConnected; }
        public DiscoveryInfoResponse FindFirstCategoryAndType(string category, string type, JabberID rootJID) { throw new NotSupportedException(); }
        public void StreamPacketAsync(AbstractMessagePacket outgoingPacket) { throw new NotSupportedException(); }
        public void ReceiveBytestream(DirectConnectStreamInitiationRequest req) { throw new NotSupportedException(); }
        public void CheckSession() { }
        public void SetConnectionSettings(ConnectionSettings settings) { }
    }
}
