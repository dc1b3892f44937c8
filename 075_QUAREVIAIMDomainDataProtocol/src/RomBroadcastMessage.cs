/*
 * A broadcast Message that adds a subject, an expiration time, a linked message id, a priority id
 * and a category id. Every constructor turns a missing expiration into DateTime.MaxValue and a
 * missing link into Guid.Empty. The overloads differ only in which of sender, id and time they
 * take, with missing ones filled in by the Message constructors.
 */
using System;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	[Serializable]
	public class RomBroadcastMessage : Message
	{
		private string _subject;
		private DateTime _expirationTime;
		private Guid _linkedMessageId;
		private int _priorityId;
		private int _categoryId;
		public const string ROM_MSG_TYPE = "RomBroadcastMessage";

        public RomBroadcastMessage(string to, string from, string subject, string text, string messageId, DateTime time, DateTime? expirationTime, Guid? linkedMessageId, int priorityId, int categoryId)
            : base(to, from, text, messageId, time)
        {
            _subject = subject;
            // With no expiration given, the message expires at DateTime.MaxValue, the latest
            // representable time.
            _expirationTime = !expirationTime.HasValue ? DateTime.MaxValue : expirationTime.Value;
            _linkedMessageId = !linkedMessageId.HasValue ? Guid.Empty : linkedMessageId.Value;
            _priorityId = priorityId;
            _categoryId = categoryId;
        }
        /// <summary>
        /// Same as the full overload, with the time taken as the current UTC time.
        /// </summary>
        public RomBroadcastMessage(string to, string from, string subject, string text, string messageId, DateTime? expirationTime, Guid? linkedMessageId, int priorityId, int categoryId)
            : this(to, from, subject, text, messageId, DateTime.UtcNow, expirationTime, linkedMessageId, priorityId, categoryId)
        {
        }
        public RomBroadcastMessage(string to, string from, string subject, string text, DateTime time, DateTime? expirationTime, Guid? linkedMessageId, int priorityId, int categoryId)
            : base(to, from, text, time)
		{
			_subject = subject;
			_expirationTime = !expirationTime.HasValue ? DateTime.MaxValue : expirationTime.Value;
			_linkedMessageId = !linkedMessageId.HasValue ? Guid.Empty : linkedMessageId.Value;
			_priorityId = priorityId;
			_categoryId = categoryId;
		}
        /// <summary>
        /// The Message constructor supplies the current UTC time and a new Guid id.
        /// </summary>
        public RomBroadcastMessage(string to, string from, string subject, string text, DateTime? expirationTime, Guid? linkedMessageId, int priorityId, int categoryId)
            : base(to, from, text)
		{
			_subject = subject;
			_expirationTime = !expirationTime.HasValue ? DateTime.MaxValue : expirationTime.Value;
			_linkedMessageId = !linkedMessageId.HasValue ? Guid.Empty : linkedMessageId.Value;
			_priorityId = priorityId;
			_categoryId = categoryId;
		}
        /// <summary>
        /// No sender parameter: the Message constructor sets From to an empty string.
        /// </summary>
        public RomBroadcastMessage(string to, string subject, string text, DateTime? expirationTime, Guid? linkedMessageId, int priorityId, int categoryId)
            : base(to, text)
		{
			_subject = subject;
			_expirationTime = !expirationTime.HasValue ? DateTime.MaxValue : expirationTime.Value;
			_linkedMessageId = !linkedMessageId.HasValue ? Guid.Empty : linkedMessageId.Value;
			_priorityId = priorityId;
			_categoryId = categoryId;
		}

		public string Subject
		{
			get { return _subject; }
			set { _subject = value; }
		}

		/// <summary>
		/// Read-only after construction, like LinkedMessageId; Subject, priority and category stay
		/// settable.
		/// </summary>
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
	}
}
