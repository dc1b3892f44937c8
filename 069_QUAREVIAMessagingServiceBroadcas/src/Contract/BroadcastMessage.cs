using System;

namespace QUAREVIA.Messaging.Service.BroadcastMessageProvider.Contract
{
    /// <summary>
    /// represents QUAREVIA message
    /// </summary>
    internal class BroadcastMessage : ClientContract.IMessageCenterMessage
    {
        private readonly Guid _key;
        private readonly Guid _linkedKey;
        private readonly DateTime _receivedAt;
        private readonly DateTime? _expireAt;
        private readonly string _body;
        private readonly string _subject;
        /// <summary>
        /// Starts false for every message. Only the IsRead setter changes it.
        /// </summary>
        private bool _isRead;
        private readonly ClientContract.MessagePriority _type;
        private readonly IMessageProcessor _messageProcessor;

        //message category
        public static readonly string CATEGORY_NAME = "System Messages";

        /// <summary>
        /// message constructor
        /// </summary>
        /// <param name="key">the unique message key</param>
        /// <param name="linkedKey">the unique linked message key, if appropriate</param>
        /// <param name="priority">the message priority</param>
        /// <param name="subject">the message subject</param>
        /// <param name="body">the message text</param>
        /// <param name="receivedAt">message receiving time</param>
        /// <param name="expireAt">message expiration time or null if there is no an expiration time</param>
        /// <param name="messageProcessor">the message processor</param>
        public BroadcastMessage(Guid key, Guid linkedKey, ClientContract.MessagePriority priority,
            string subject, string body, DateTime receivedAt, DateTime? expireAt, IMessageProcessor messageProcessor)
        {
            // Only the processor is checked. Subject and body may be null.
            QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgumentNotNull(messageProcessor, "messageProcessor");
            _messageProcessor = messageProcessor;
            _key = key;
            _linkedKey = linkedKey;
            _body=body;
            _subject=subject;
            _type = priority;
            // A Local time stays the same. Utc and Unspecified values are converted, so 12:00
            // Unspecified becomes 14:00 on a UTC+2 machine.
            _receivedAt = receivedAt.ToLocalTime();
            // Kept exactly as passed, with no local conversion, so it can differ in Kind from
            // ReceivedAt.
            _expireAt = expireAt;
        }

        /// <summary>
        /// Unique message id. 
        /// </summary>
        public Guid Id { get { return _key; } }

        /// <summary>
        /// The unique id of the linked message. Return Guid.Empty if no linked message.
        /// </summary>
        public Guid LinkedId { get { return _linkedKey; } }

        /// <summary>
        /// Recieving time of the message. In Local time.
        /// </summary>
        public DateTime ReceivedAt { get { return _receivedAt; } }

        /// <summary>
        /// Expiration time of the message. Null if there is no an expiration time.
        /// </summary>
        public DateTime? ExpireAt { get { return _expireAt; } }

        /// <summary>
        /// Message text.
        /// </summary>
        public string Body { get { return _body; } }

        /// <summary>
        /// Message subject.
        /// </summary>
        public string Subject { get { return _subject; } }

        /// <summary>
        /// Read/Unread status of the message.
        /// </summary>
        public bool IsRead
        {
            get { return _isRead; }
            set
            {
                // The server is told first. If this throws, _isRead keeps its old value. Setting
                // the same value again still sends an update.
                _messageProcessor.SetMessageReadStatus(_key, value);
                _isRead = value;
            }
        }

        /// <summary>
        /// Message priority.
        /// </summary>
        public ClientContract.MessagePriority Priority { get { return _type; } }

        /// <summary>
        /// Message category.
        /// </summary>
        public string Category => CATEGORY_NAME;
    }
}
