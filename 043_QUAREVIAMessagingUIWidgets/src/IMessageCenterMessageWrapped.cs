using System.Collections.Generic;
using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
    /// <summary>
    /// Wraps IMessageCenterMessage with message count information
    /// </summary>
    internal interface IMessageCenterMessageWrapped : IMessageCenterMessage
    {
        /// <summary>
        /// Aggregation may change the shown subject; this keeps the unaggregated one.
        /// </summary>
        string OriginalSubject { get; }
        /// <summary>
        /// Number of messages folded into this entry, listed by WrappedMessages.
        /// </summary>
        int AggregatedMessagesCount { get; }
        IEnumerable<IMessageCenterMessage> WrappedMessages { get; }
        bool IsArchived { get; }
    }
}
