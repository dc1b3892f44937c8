/*
 * Holds an immutable set of message filter criteria. Each nullable criterion can be left unset,
 * and default(MessageSearchParams) leaves all four null.
 */
using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
    public struct MessageSearchParams
    {
        private readonly string _category;
        private readonly MessagePriority? _priority;
        private readonly bool? _isArchived;
        private readonly bool? _isRead;

        /// <summary>
        /// Stores the arguments as given; nothing is checked, so a null or empty category is kept
        /// as it is.
        /// </summary>
        public MessageSearchParams(string category, MessagePriority? priority, bool? isArchived, bool? isRead)
        {
            _category = category;
            _priority = priority;
            _isArchived = isArchived;
            _isRead = isRead;
        }

        /// <summary>
        /// A filter that leaves the read state out.
        /// </summary>
        public MessageSearchParams(string category, MessagePriority? priority, bool? isArchived)
            : this(category, priority, isArchived, null)
        {
        }

        public string Category
        {
            get { return _category; }
        }

        public MessagePriority? Priority
        {
            get { return _priority; }
        }

        /// <summary>
        /// Exposes the isArchived constructor argument under this name.
        /// </summary>
        public bool? FlagArchived
        {
            get { return _isArchived; }
        }

        /// <summary>
        /// Null when built with the three-argument constructor.
        /// </summary>
        public bool? IsRead
        {
            get { return _isRead; }
        }
    }
}
