/*
 * Turns publish calls into system-log messages and raises them to message-center subscribers. The
 * constructor registers the provider with the given message center and with the dependency
 * injector. When the injector hands it a publisher container, it adds itself there as the
 * SystemLog publisher. From then on, NewMessage calls reaching it build a SystemLogMessage and
 * raise MessageArrived.
 */
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ClientContract.Events;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Messaging.Service.SystemLogMessageProvider
{
    public class SystemLogMessageProvider : IMessageProvider, IMessagePublisher, IConsumer<IMessagePublisherContainer>
    {
        private const string PROVIDER_NAME = "System message";

        /// <summary>
        /// The helper receives safeInvokeErrorHandler, which reports each exception it is given to
        /// ExceptionProcessor with an empty message.
        /// </summary>
        private EventsHelperT<EventHandler<MessageEventArgs>> _messageArrived = new EventsHelperT<EventHandler<MessageEventArgs>>(safeInvokeErrorHandler);

        private static void safeInvokeErrorHandler(object source, Exception ex)
        {
            ExceptionProcessor.Instance.ReportException(ex, string.Empty);
        }

        public SystemLogMessageProvider(IMessageCenter messageCenter)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(messageCenter, "messageCenter");

            messageCenter.AddProvider(this);

            DependencyInjector.AddConsumer(this);
        }

        public static bool IsSystemLogMessage(IMessageCenterMessage message)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(message, "message");

            // Matches on the category string alone, so any message whose Category equals "System
            // Log" counts, not only SystemLogMessage instances.
            return message.Category == SystemLogMessage.CATEGORY;
        }

        #region IMessagePublisher Members

        void IMessagePublisher.NewMessage(MessagePriority messagePriority, string messageSubject, string messageBody)
        {
            SystemLogMessage message = new SystemLogMessage();

            message.Subject = messageSubject;
            message.Body = messageBody;
            message.Priority = messagePriority;

            // Subscribers added through MessageArrived receive the message. The provider keeps no
            // reference to it afterwards.
            _messageArrived.SafeInvoke(this, new MessageEventArgs(message));
        }

        string IMessageProvider.Name
        {
            get { return PROVIDER_NAME; }
        }

        List<string> IMessageProvider.GetCategories()
        {
            return new List<string>(new string[] { SystemLogMessage.CATEGORY });
        }

        event EventHandler<MessageEventArgs> IMessageProvider.MessageArrived
        {
            add { _messageArrived += value; }
            remove { _messageArrived -= value; }
        }

        #endregion



        #region IConsumer<IMessagePublisherContainer> Members

        public void InjectComponent(IMessagePublisherContainer component)
        {
            // Registered as the system log publisher.
            component.AddPublisher(MessagePublisherType.SystemLog, this);
        }

        #endregion
    }
}
