using System;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Domain.Data.Protocol;
using QUAREVIA.IM.Service.ClientContract.Events;

namespace QUAREVIA.IM.Service.ClientContract
{
	/// <summary>
	/// Sends messages and files, tracks unread messages, and switches which messages the client is
	/// ready to process.
	/// </summary>
	public interface IMessageProcessor
	{
		/// <summary>
		/// Sends the specified message to the peer.
		/// </summary>
		/// <param name="message"></param>
		void SendMessage( Message message );

		/// <summary>
		/// Sends the specified file to the peer.
		/// </summary>
		/// <param name="message"></param>
		void SendFile( FileMessage message, FileSending callback );

		/// <summary>
		/// Returns collection of unread Message. Collection will be empty if there are no unread messages.
		/// </summary>
		Message[] GetUnreadMessages( Type messageType );

		/// <summary>
		/// Mark specified Message as read.
		/// </summary>
		/// <param name="m"></param>
		void MakeMessageRead( Message m );

		/// <summary>
		/// Add event handler for specific message type;
		/// 
		/// Deprecated in favor of MessageProcessingService.MessageReceived
		/// </summary>
		/// <param name="messageType">Message type</param>
		/// <param name="handler">EventHandler</param>
		void SubscribeToMessageReceived( Type messageType, EventHandler<MessageEventArgs> handler );

		/// <summary>
		/// Removes event handler for specific message type;
		/// 
		/// Deprecated in favor of MessageProcessingService.MessageReceived
		/// </summary>
		/// <param name="messageType">Message type</param>
		/// <param name="handler">EventHandler</param>
		void UnsubscribeFromMessageReceived( Type messageType, EventHandler<MessageEventArgs> handler );

		/// <summary>
		/// Add event handler for specific message type;
		/// 
		/// Deprecated in favor of MessageProcessingService.MessageRead
		/// </summary>
		/// <param name="messageType">Message type</param>
		/// <param name="handler">EventHandler</param>
		void SubscribeToMessageRead( Type messageType, EventHandler<MessageEventArgs> handler );

		/// <summary>
		/// Removes event handler for specific message type;
		/// 
		/// Deprecated in favor of MessageProcessingService.MessageRead
		/// </summary>
		/// <param name="messageType">Message type</param>
		/// <param name="handler">EventHandler</param>
		void UnsubscribeFromMessageRead( Type messageType, EventHandler<MessageEventArgs> handler );

		/// <summary>
		/// Client application invokes this method to indicate that it is ready to 
		/// process and handle all type of messages.
		/// </summary>
		void AllowProcessAllMessages();

		/// <summary>
		/// Counterpart of AllowProcessAllMessages.
		/// </summary>
		void DisallowProcessAllMessages();

		/// <summary>
		/// A narrower mode than AllowProcessAllMessages.
		/// </summary>
		void AllowProcessOnlyCSPMessages();

		/// <summary>
		/// Send streams are tracked per peer id. This reports whether one is open for peerId.
		/// </summary>
		bool DoesSendFileStreamExist( string peerId );

		/// <summary>
		/// Cancels only the stream for peerId. DoesSendFileStreamExist tells whether there is one.
		/// </summary>
		void CancelSendFileStream( string peerId );

		/// <summary>
		/// Takes a StatusChangeReason, such as Logout or NetworkProblems, which ties bulk
		/// cancellation to connection status changes.
		/// </summary>
		void CancelAllSendFileStreams( StatusChangeReason reason );
	}
}
