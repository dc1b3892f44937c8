/*
 * A plain data holder with the same broadcast fields as RomBroadcastMessage plus a message date,
 * but outside the Message hierarchy. Nothing is validated or truncated, expiration and link have
 * no defaults, and only priority and category can change after construction.
 */
using System;
namespace QUAREVIA.IM.Domain.Data.Protocol
{
	[Serializable]
	public sealed class RomBroadcastMessageBody
	{
		private string _subject;
		private string _messageText;
		private DateTime _messageDate;
		private DateTime _expirationTime;
		private Guid _linkedMessageId;
		private int _priorityId;
		private int _categoryId;

		public string Subject
		{
			get { return _subject; }
		}

		public string MessageText
		{
			get { return _messageText; }
		}

		public DateTime MessageDate
		{
			get { return _messageDate; }
		}

		public DateTime ExpirationTime
		{
			get { return _expirationTime; }
		}

		public Guid LinkedMessageId
		{
			get { return _linkedMessageId; }
		}

		public int PriorityId
		{
			get { return _priorityId; }
			set { _priorityId = value; }
		}

		public int CategoryId
		{
			get { return _categoryId; }
			set { _categoryId = value; }
		}

		public RomBroadcastMessageBody(string subject, string messageText, DateTime messageDate, DateTime expirationTime, Guid linkedMessageId, int priorityId, int categoryId)
		{
			_subject = subject;
			_messageText = messageText;
			_messageDate = messageDate;
			_expirationTime = expirationTime;
			_linkedMessageId = linkedMessageId;
			_priorityId = priorityId;
			_categoryId = categoryId;
		}
	}
}
