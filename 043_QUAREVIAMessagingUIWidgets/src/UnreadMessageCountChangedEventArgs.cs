using System;
using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
	/// <summary>
	/// Payload raised when the number of unread messages may have changed; Statistic holds the
	/// counts of the unread, not archived messages and the latest of them.
	/// </summary>
	public class UnreadMessageCountChangedEventArgs : EventArgs
	{
		private readonly MessageStatistic _statistic;

		public UnreadMessageCountChangedEventArgs(MessageStatistic statistic)
		{
			_statistic = statistic;
		}

		public MessageStatistic Statistic
		{
			get { return _statistic; }
		}
	}
}
