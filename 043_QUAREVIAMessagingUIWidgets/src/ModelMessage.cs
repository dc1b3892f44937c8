/*
 * Presents one or more service messages as a single list entry. The constructor takes the first
 * message, and Aggregate appends later ones. Each appended message becomes the source for every
 * IMessageCenterMessage member while the count grows. Subject shows that count, and setting IsRead
 * writes to the newest message only and raises ReadStatusChanged when the value changes. Aggregate
 * and WrappedMessages both lock on the wrapped list.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;

namespace QUAREVIA.Messaging.UI.Widgets
{
    internal class ModelMessage : IMessageCenterMessageWrapped
    {
        private IMessageCenterMessage _message;
        /// <summary>
        /// Sum of the messages represented, not just the list entries: a wrapped source adds its
        /// own count.
        /// </summary>
        private int _agregatedMessagesCount;

        private EventsHelperT<EventHandler<ReadStatusChangedEventArgs>> _readStatusChanged = new EventsHelperT<EventHandler<ReadStatusChangedEventArgs>>(safeInvokeErrorHandler);

        private readonly List<IMessageCenterMessage> _wrappedMessages = new List<IMessageCenterMessage>();

        public ModelMessage(IMessageCenterMessage message)
        {
            _wrappedMessages.Add(message);
            _message = message;
            incrementMessagesCount(message);
        }

        public event EventHandler<ReadStatusChangedEventArgs> ReadStatusChanged
        {
            add
            {
                _readStatusChanged += value;
            }
            remove
            {
                _readStatusChanged -= value;
            }
        }

        public IMessageCenterMessage OriginalMessage
        {
            get { return _message; }
        }

        /// <summary>
        /// Example: adding a plain message to an entry of count 1 gives 2; adding a wrapped message
        /// that itself holds 3 then gives 5, while the list gains one element each time.
        /// </summary>
        public void Aggregate(IMessageCenterMessage message)
        {
            lock (_wrappedMessages)
            {
                _message = message;
                _wrappedMessages.Add(message);
                incrementMessagesCount(message);
            }
        }

        public int AggregatedMessagesCount
        {
            get { return _agregatedMessagesCount; }
        }

        public IEnumerable<IMessageCenterMessage> WrappedMessages
        {
            get
            {
                lock (_wrappedMessages)
                {
                    // Returns a copy so callers can enumerate it while another thread aggregates.
                    return _wrappedMessages.ToArray();
                }
            }
        }

        /// <summary>
        /// Always false for this type, whatever the wrapped messages are.
        /// </summary>
        public bool IsArchived
        {
            get { return false; }
        }

        public string OriginalSubject
        {
            get { return _message.Subject; }
        }

        #region implementing IMessageCenterMessage

        Guid IMessageCenterMessage.Id
        {
            get { return _message.Id; }
        }

        Guid IMessageCenterMessage.LinkedId
        {
            get { return _message.LinkedId; }
        }

        DateTime IMessageCenterMessage.ReceivedAt
        {
            get { return _message.ReceivedAt; }
        }

        DateTime? IMessageCenterMessage.ExpireAt
        {
            get { return _message.ExpireAt; }
        }

        string IMessageCenterMessage.Body
        {
            get { return _message.Body; }
        }

        string IMessageCenterMessage.Subject
        {
            get { return composeSubject(); }
        }

        public bool IsRead
        {
            get { return _message.IsRead; }
            
            set
            {
                // Raises the event only on a real change; earlier wrapped messages keep their own
                // read state.
                if (_message.IsRead != value)
                {
                    _message.IsRead = value;
                    _readStatusChanged.SafeInvoke(this, new ReadStatusChangedEventArgs(_message, value));
                }
            }
        }

        MessagePriority IMessageCenterMessage.Priority
        {
            get { return _message.Priority; }
        }

        string IMessageCenterMessage.Category
        {
            get { return _message.Category; }
        }

        #endregion

        /// <summary>
        /// Error callback given to the event helper; it reports the exception with empty extra
        /// text.
        /// </summary>
        private static void safeInvokeErrorHandler(object source, Exception ex)
        {
            ExceptionProcessor.Instance.ReportException(ex, String.Empty);
        }

        private string composeSubject()
        {
            // Example: subject "Update" with a count of 3 reads "Update (3)"; a count of 1 shows
            // the bare subject.
            if (AggregatedMessagesCount > 1)
            {
                return String.Format("{0} ({1})", _message.Subject, AggregatedMessagesCount);
            }
            return _message.Subject;
        }

        private void incrementMessagesCount(IMessageCenterMessage message)
        {
            // Tests the interface rather than ModelMessage, so an ArchivedMessage or another
            // ModelMessage adds its stored count.
            var aggregatableMessage = message as IMessageCenterMessageWrapped;
            if (aggregatableMessage != null)
            {
                _agregatedMessagesCount += aggregatableMessage.AggregatedMessagesCount;
            }
            else
            {
                _agregatedMessagesCount++;
            }
        }

    }
}
