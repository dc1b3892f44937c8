/*
 * Contract for subscribing to incoming broadcast messages and reporting a message's read status
 * back.
 */
using System;

namespace QUAREVIA.Messaging.Service.BroadcastMessageProvider.Contract
{
    public interface IMessageProcessor
    {
        void SubscribeToBroadcastMessageReceived(EventHandler<BroadcastMessageReceivedEventArgs> handler);
        void SetMessageReadStatus(Guid messageKey, bool isRead);
    }
}
