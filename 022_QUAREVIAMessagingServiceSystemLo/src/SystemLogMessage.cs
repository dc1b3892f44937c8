/*
 * Holds one system-log message for the message center. Its id and receive time are fixed when the
 * object is created, while subject, body, read flag and priority are set afterwards. It never
 * links to another message and never expires.
 */
using QUAREVIA.Messaging.Service.ClientContract;
using System;

namespace QUAREVIA.Messaging.Service.SystemLogMessageProvider
{
    internal class SystemLogMessage : IMessageCenterMessage
    {
        private readonly Guid _id = Guid.NewGuid();
        /// <summary>
        /// Local time, taken at construction, so it records when the provider built the message.
        /// </summary>
        private readonly DateTime _receivedAt = DateTime.Now;
        private string _body;
        private string _subject;
        private bool _isRead;
        private MessagePriority _type;

        public static readonly string CATEGORY = "System Log";

        public Guid Id { get { return _id; } }

        public Guid LinkedId { get { return Guid.Empty; } }

        public DateTime ReceivedAt { get { return _receivedAt; } }

        public DateTime? ExpireAt { get { return null; } }


        public string Body { get { return _body; } set { _body = value; } }

        public string Subject { get { return _subject; } set { _subject = value; } }

        public bool IsRead { get { return _isRead; } set { _isRead = value; } }

        public MessagePriority Priority { get{ return _type; } set {_type = value; } }


        /// <summary>
        /// Every instance reports the shared CATEGORY string, which IsSystemLogMessage compares
        /// against.
        /// </summary>
        public string Category { get { return CATEGORY; } }
    }
}
