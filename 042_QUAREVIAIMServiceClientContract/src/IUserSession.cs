/*
 * Declares a user's session with the messaging server. It covers login and logout, connection,
 * role and status state, and packet traffic. Outgoing packets go through Send, which returns a
 * Packet, or through SendAndForget, which returns nothing. Incoming packets reach handlers that
 * are registered per packet type with AddHandler and removed with RemoveHandler.
 * ConnectionStatusChanged carries a StatusChangeReason, and None is meant for a failed login whose
 * exception reaches the caller.
 */
using System;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core.Bytestreams;
using Coversant.SoapBox.Core.IQ.Disco;
using Coversant.SoapBox.Core.Message;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Service.ClientContract.Events;

namespace QUAREVIA.IM.Service.ClientContract
{
	public interface IUserSession
	{
		event EventHandler<ConnectionStatusChangedEventArgs> ConnectionStatusChanged;
		event EventHandler<UserStatusChangedEventArgs> UserStatusChanged;
		event EventHandler UserRoleChanged;
		string Domain { get; }
		JabberID ClientJID { get; set; }
		JabberID GetUserJabberID( string userId );
		string Resource { get; set; }
		UserRole UserRole { get; set; }
		bool IsConnected { get; }
		ConnectionOptions ServerInformation { get; }
		UserStatus UserStatus { get; set; }
		void AnnounceCurrentUserStatus();
		void SetRedirector( string hostname, ushort port );
		/// <summary>
		/// A failed login reports through its exception. A login that succeeds is expected to raise
		/// ConnectionStatusChanged with the Login reason.
		/// </summary>
		void Login( string userName, string password );
		void Logout();
		bool IsAuthenticated { get; }
		User User { get; }
		Packet Send( Packet packet );
		void SendAndForget( Packet p );
		void AddHandler( Type packetType, PacketFactory.PacketReceivedDelegate handler );
		void RemoveHandler( Type packetType, PacketFactory.PacketReceivedDelegate handler );
		bool IsSessionValid();
		DiscoveryInfoResponse FindFirstCategoryAndType( string category, string type, JabberID rootJID );
		void StreamPacketAsync( AbstractMessagePacket outgoingPacket );
		void ReceiveBytestream( DirectConnectStreamInitiationRequest req );
		void CheckSession();
		void SetConnectionSettings( ConnectionSettings settings );
	}
}
