using System;

namespace QUAREVIA.Messaging.Service.ClientContract
{
	[Serializable]
	public struct MessageStatistic
	{
		private int _countUnread;
		private int _countUnreadUrgent;
		private IMessageCenterMessage _lastMessage;
		
		/// <summary>
		/// lastMessage may be null; default(MessageStatistic) has zero counts and a null
		/// LastMessage.
		/// </summary>
		public MessageStatistic(int countUnread, int countUnreadUrgent, IMessageCenterMessage lastMessage)
		{
			_countUnread = countUnread;
			_countUnreadUrgent = countUnreadUrgent;
			_lastMessage = lastMessage;
		}
		
		public int UnreadCount { get { return _countUnread; } }
		public int UrgentUnreadCount { get { return _countUnreadUrgent; } }
		
		/// <summary>
		/// True when any urgent message is unread; for example, counts 5 and 1 give true, and 5 and
		/// 0 give false.
		/// </summary>
		public bool IsUrgent { get { return _countUnreadUrgent != 0; } }
		public IMessageCenterMessage LastMessage { get { return _lastMessage; } }
	}
}
