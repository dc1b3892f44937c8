using System;
using System.Collections.Generic;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ClientContract.Events;

namespace QUAREVIA.Messaging.UI.Widgets
{
    /// <summary>
    /// The grid's rows are opaque objects; callers pass them back to this model to archive, delete
    /// or extract a message.
    /// </summary>
    public interface IMessageGridModel
    {
        List<string> Categories { get; }

        object DataSource { get;  }
        /// <summary>
        /// Replaces the active filter; CalcMessageStatistic takes its own search parameters.
        /// </summary>
        void SetFilter(MessageSearchParams messageSearchParams);
        void SetSortOrder(string sortOrder);

        event EventHandler<MessageEventArgs> MessageArrived;
        
        event EventHandler<UnreadMessageCountChangedEventArgs> UnreadMessageCountChanged;
        
        MessageStatistic CalcMessageStatistic(MessageSearchParams messageSearchParams);

        void MakeMessageArchived(object row);
        
        IMessageCenterMessage ExtractMessageFromRow(object row);
        
        void DeleteMessage(object row);

        void SaveArchivedMessages();

        /// <summary>
        /// Lets callers force UnreadMessageCountChanged after changing read state outside the
        /// model.
        /// </summary>
        void RaiseUnreadMessagesCountChanged(); 
    }
}
