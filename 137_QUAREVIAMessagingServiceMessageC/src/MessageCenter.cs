using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ClientContract.Events;

namespace QUAREVIA.Messaging.Service.MessageCenter
{
    /// <summary>
    ///     MessageCenter provides <see cref="IMessageCenterMessage" /> from all registered <see cref="IMessageProvider" />.
    /// </summary>
    public class MessageCenter : IMessageCenter, IMessageProvider
    {
        #region Data Members

        /// <summary>The list of all registered providers</summary>
        private readonly List<IMessageProvider> _providers = new List<IMessageProvider>();

        /// <summary>Fires when new message is arrived to the one of the providers.</summary>
        private EventsHelperT<EventHandler<MessageEventArgs>> _messageArrived =
            new EventsHelperT<EventHandler<MessageEventArgs>>(safeInvokeErrorHandler);

        #endregion Data Members

        #region Implementation of IMessageCenter

        /// <summary>
        ///     Registers new <see cref="IMessageProvider" /> in the message center. New provider can generate event
        ///     MessageArrived, with new message.
        /// </summary>
        /// <param name="provider">Object that supports IMessageProvider interface</param>
        void IMessageCenter.AddProvider(IMessageProvider provider)
        {
            // The center subscribes before storing the provider and never unsubscribes, so adding
            // the same provider twice delivers each of its messages twice.
            provider.MessageArrived += new EventHandler<MessageEventArgs>(provider_MessageArrived);
            _providers.Add(provider);
            Log.Info("{0} provider is initialized", provider.Name);
        }

        #endregion Implementation of IMessageCenter

        #region Implementation of IMessageProvider

        /// <summary>
        /// The center reports an empty name as a provider, so its startup log line would read "
        /// provider is initialized" if it were ever added to another center.
        /// </summary>
        string IMessageProvider.Name => string.Empty;

        /// <summary>
        ///     Gets the list of all available message categories in all providers.
        ///     Provider can return null when category is not available.
        ///     Call of this method can be time consumed.
        /// </summary>
        /// <returns>The list of all available message categories in all providers</returns>
        List<string> IMessageProvider.GetCategories()
        {
            // Categories keep first-seen order across providers, and duplicates are dropped with a
            // linear Contains check, so the cost grows with the square of the category count.
            var result = new List<string>();
            _providers.ForEach(delegate(IMessageProvider item)
                {
                    var providerItems = item.GetCategories();
                    // A provider returning null is skipped rather than failing the whole merge.
                    providerItems?.ForEach(delegate(string category)
                        {
                            if (!result.Contains(category))
                                result.Add(category);
                        });
                }
            );

            return result;
        }

        /// <summary>Fires when new message is arrived to the one of the providers.</summary>
        event EventHandler<MessageEventArgs> IMessageProvider.MessageArrived
        {
            add => _messageArrived += value;
            remove => _messageArrived -= value;
        }

        #endregion Implementation of IMessageProvider

        #region Private Members

        /// <summary>
        /// Routes exceptions thrown by listeners to the shared exception processor so one failing
        /// subscriber is reported instead of breaking delivery.
        /// </summary>
        private static void safeInvokeErrorHandler(object source, Exception ex)
        {
            ExceptionProcessor.Instance.ReportException(ex, string.Empty);
        }

        /// <summary>Handles event MessageArrived from one of the providers</summary>
        /// <param name="sender">Source class</param>
        /// <param name="e">Event arguments with message</param>
        private void provider_MessageArrived(object sender, MessageEventArgs e)
        {
            NewMessage(e.Message);
        }

        /// <summary>MessageArrived event signal that some report new message.</summary>
        private void NewMessage(IMessageCenterMessage message)
        {
            // Null messages from providers are silently dropped and not logged.
            if (message != null)
            {
                // Listeners see this center as the sender, not the originating provider.
                _messageArrived.SafeInvoke(this, new MessageEventArgs(message));
                // The format places category first, e.g. "<Trade> message is arrived:
                // [High]\tSubject: Body".
                Log.Debug(
                    "<{3}> message is arrived: [{0}]\t{1}: {2}",
                    message.Priority,
                    message.Subject,
                    message.Body,
                    message.Category);
            }
        }

        #endregion Private Members
    }
}
