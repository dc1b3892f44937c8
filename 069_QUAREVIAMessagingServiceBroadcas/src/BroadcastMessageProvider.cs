using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ClientContract.Events;
using QUAREVIA.Messaging.Service.BroadcastMessageProvider.Contract;

namespace QUAREVIA.Messaging.Service.BroadcastMessageProvider
{
    /// <summary>
    /// represents message provider for RomBroadcastMessage(broadcast message) messages
    /// </summary>
    public class BroadcastMessageProvider : IMessageProvider
    {
        private readonly IMessageProcessor _messageProcessor;
        private const string PROVIDER_NAME = "Broadcast message";
        /// <summary>
        /// The helper is built with safeInvokeErrorHandler, so a subscriber's exception goes to
        /// that handler instead of being lost with no record.
        /// </summary>
        private EventsHelperT<EventHandler<MessageEventArgs>> _messageArrived = new (safeInvokeErrorHandler);

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="messageCenter">messageCenter to register provider</param>
        /// <param name="processor">The provider which will supply QUAREVIA messages</param>
        public BroadcastMessageProvider(IMessageCenter messageCenter, IMessageProcessor processor)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(messageCenter, "messageCenter");
            QUAREVIAUtils.VerifyArgumentNotNull(processor, "processor");
            _messageProcessor = processor;
            // The provider never unsubscribes, so the processor holds a reference to it for as
            // long as the processor lives.
            _messageProcessor.SubscribeToBroadcastMessageReceived(newMessageArrived);
            messageCenter.AddProvider(this);
        }

        private void newMessageArrived(object sender, BroadcastMessageReceivedEventArgs e)
        {
            // Id must be GUID text or new Guid throws FormatException. DateTime.MaxValue means "no
            // expiration" and becomes null. PriorityId is cast with no range check.
            _messageArrived.SafeInvoke(this, new MessageEventArgs(new BroadcastMessage(
                new Guid(e.Message.Id), e.Message.LinkedMessageId, 
                (MessagePriority)e.Message.PriorityId,
                e.Message.Subject, e.Message.Text, e.Message.Time,
                e.Message.ExpirationTime == DateTime.MaxValue ? null : new DateTime?(e.Message.ExpirationTime),
                _messageProcessor)));
        }

        private static void safeInvokeErrorHandler(object source, Exception ex)
        {
            // The empty string is passed as the context text, because there is no further detail
            // to report.
            ExceptionProcessor.Instance.ReportException(ex, string.Empty);
        }

        /// <summary>
        /// Provider name
        /// </summary>
        public string Name => PROVIDER_NAME;

        /// <summary>
        /// Retrieves the categories of this provider.
        /// </summary>
        /// <returns>the list of categories</returns>
        public List<string> GetCategories()
        {
            // A new list is returned on each call, so a caller that changes it doesn't affect the
            // provider.
            return new() { BroadcastMessage.CATEGORY_NAME };
        }

        /// <summary>
        /// This event is fired when a message arrived through the message provider.
        /// </summary>
        public event EventHandler<MessageEventArgs> MessageArrived
        {
            add => _messageArrived += value;
            remove => _messageArrived -= value;
        }

        /// <summary>
        /// Checks message is QUAREVIA message
        /// </summary>
        /// <param name="message">the message to check</param>
        /// <returns>true if message is QUAREVIA message</returns>
        public static bool IsQUAREVIAMessage(IMessageCenterMessage message)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(message, "message");
            // Case-sensitive ordinal comparison with the category that every BroadcastMessage
            // reports.
            return message.Category == BroadcastMessage.CATEGORY_NAME;
        }
    }
}
