/*
 * Wraps one protocol message for message events. The type is serializable and rejects a null
 * message.
 */
using System;
using QUAREVIA.IM.Domain.Data.Protocol;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	[Serializable]
	public class MessageEventArgs : EventArgs
	{
		private readonly Message _message;

		public MessageEventArgs( Message message )
		{
			if( message == null )
				throw new ArgumentNullException( "message" );

			_message = message;
		}

		public Message Message
		{
			get { return _message; }
		}
	}
}
