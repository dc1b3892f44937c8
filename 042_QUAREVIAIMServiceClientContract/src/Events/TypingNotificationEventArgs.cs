/*
 * Reports whether a user is typing in a given thread. All three values are stored unchecked, so
 * the user and thread IDs may be null or empty.
 */
using System;
using QUAREVIA.IM.Domain.Data;


namespace QUAREVIA.IM.Service.ClientContract.Events
{
	[Serializable]
	public class TypingNotificationEventArgs : EventArgs
	{
		private readonly string _userId;
		private readonly bool _isTyping;
		private readonly string _threadId;

		public TypingNotificationEventArgs( string userId, bool typing, string threadId )
		{
			_userId = userId;
			_isTyping = typing;
			_threadId = threadId;
		}

		public string UserId
		{
			get { return _userId; }
		}

		public bool IsTyping
		{
			get { return _isTyping; }
		}

		public string ThreadId
		{
			get { return _threadId; }
		}
	}
}
