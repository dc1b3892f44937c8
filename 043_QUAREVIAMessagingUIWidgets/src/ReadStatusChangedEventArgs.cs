/*
 * Event data that pairs a message center message with a new read status flag; both are set once at
 * construction and are read-only afterwards.
 */
using System;
using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
	internal class ReadStatusChangedEventArgs : EventArgs
	{
		private readonly IMessageCenterMessage _message;
		private readonly bool _newStatus;

		public ReadStatusChangedEventArgs (IMessageCenterMessage message, bool newStatus)
		{
			_message = message;
			_newStatus = newStatus;
		}

		public IMessageCenterMessage Message
		{
			get { return _message; }
		}

		public bool NewStatus
		{
			get { return _newStatus; }
		}

	}
}
