/*
 * Sends client requests over the unicaster's channels and dispatches each arriving envelope to the
 * handlers registered for its exact runtime type. Registration fills a per-type list under a lock,
 * each outbound channel of the concrete channel type is hooked when the unicaster announces it,
 * and each arrival is decoded, wrapped as a Response when it answers a request, and handed to a
 * snapshot of that list. Plain handlers run inline on the arrival thread, while asynchronous ones
 * are queued to one background thread, so they run one at a time in queue order. Requests sent
 * with a positive timeout and a callback are tracked in the pending-call storage until a response
 * arrives, the send fails or the processor is disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Framework.Core.TransportContract;
using QUAREVIA.Framework.Core.Unicaster;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.PendingCalls;
using QUAREVIA.Framework.Domain.Data.Communication;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Communication;
using QUAREVIA.Framework.Service.Queuing;

namespace QUAREVIA.Framework.Core.MessageProcessor
{
    /// <summary>
    /// Sends requests over the unicaster's channels as <see cref="MessageEnvelope"/>s, in the
    /// client's login session (<see cref="ISessionManager"/>), and hands each message that
    /// arrives to the handlers registered for its type: a response as
    /// <see cref="Response{TResponseData}"/>, an unsolicited message as itself. Plain handlers run
    /// on the channel's reading thread, asynchronous ones in arrival order on the processor's own
    /// thread. A request sent with a timeout that gets no response in time is reported to its
    /// timeout callback.
    /// </summary>
    public sealed class MessageProcessorImpl : IMessageProcessor, IDisposable
    {
        /// <summary>
        /// Poll interval handed to the pending-call storage that tracks requests awaiting a
        /// response.
        /// </summary>
        private const int PENDING_CALLS_POLL_INTERVAL_MS = 100;

        private readonly object _syncRoot = new object();
        private readonly IUnicaster _unicaster;
        private readonly ISessionManager _sessionManager;
        /// <summary>
        /// Maps an exact message type to its handlers in registration order, each paired with the
        /// owner key used to unregister it; every access holds _syncRoot.
        /// </summary>
        private readonly Dictionary<Type, List<KeyValuePair<object, HandlerEntry>>> _handlers = new Dictionary<Type, List<KeyValuePair<object, HandlerEntry>>>();
        private readonly PendingCallStorage _pendingCalls = new PendingCallStorage(PENDING_CALLS_POLL_INTERVAL_MS);
        /// <summary>
        /// Queue of asynchronous handler calls, drained by the single thread started in the
        /// constructor.
        /// </summary>
        private readonly BlockingCollection<Action> _asyncCalls = new BlockingCollection<Action>();

        /// <summary>Creates the processor of the messages of <paramref name="unicaster"/>'s channels.</summary>
        public MessageProcessorImpl(IUnicaster unicaster, ISessionManager sessionManager)
        {
            _unicaster = QUAREVIAUtils.EnsureArgumentNotNull(unicaster, "unicaster");
            _sessionManager = QUAREVIAUtils.EnsureArgumentNotNull(sessionManager, "sessionManager");
            _unicaster.OnNewOutboundChannel += onNewOutboundChannel;

            // A background thread does not keep the process alive; it ends once Dispose completes
            // the queue and the queued calls are drained.
            var thread = new Thread(processAsyncCalls) { IsBackground = true, Name = "Message processor" };
            thread.Start();
        }

        /// <inheritdoc />
        public event EventHandler<FailureEventArgs> MessageProcessingFailed;

        /// <inheritdoc />
        public event EventHandler<StatisticsUpdatedEventArgs> StatisticsUpdated;

        /// <inheritdoc />
        public void RegisterMessageHandler<TMessageType>(object ownerKey, MessageArrivedHandler<TMessageType> messageHandler)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(messageHandler, "messageHandler");
            addHandler(typeof(TMessageType), ownerKey, new HandlerEntry(messageHandler, false));
        }

        /// <inheritdoc />
        public void RegisterAsyncMessageHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<TMessageType> messageHandler)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(messageHandler, "messageHandler");
            addHandler(typeof(TMessageType), ownerKey, new HandlerEntry(messageHandler, true));
        }

        /// <summary>Messages of <typeparamref name="TMessageType"/> are taken and dropped.</summary>
        public void RegisterNullMessageHandler<TMessageType>(object ownerKey)
        {
            // The null entry still counts as a registered handler, so such messages are dropped
            // without the "No handler" warning that onMessageArrived logs.
            addHandler(typeof(TMessageType), ownerKey, new HandlerEntry(null, false));
        }

        /// <inheritdoc />
        public void UnregisterMessageHandlers(object ownerKey)
        {
            lock (_syncRoot)
            {
                foreach (List<KeyValuePair<object, HandlerEntry>> handlers in _handlers.Values)
                {
                    // Equals tolerates a null key; emptied lists stay in the dictionary, so later
                    // messages of that type log the "No handler" warning.
                    handlers.RemoveAll(handler => Equals(handler.Key, ownerKey));
                }
            }
        }

        /// <inheritdoc />
        public uint SendRequest<TRequestData>(TRequestData requestData, SystemTypeCode targetSystemType, string targetSystemSubtype, SendErrorHandler sendErrorHandler)
            where TRequestData : ISerializable
        {
            // A zero timeout with no callback means no pending call is added, so nothing is ever
            // reported as timed out.
            return SendRequest(requestData, targetSystemType, targetSystemSubtype, TimeSpan.Zero, null, sendErrorHandler);
        }

        /// <summary>
        /// Sends <paramref name="requestData"/> to <paramref name="targetSystemType"/> and returns the
        /// request's message id; a zero <paramref name="timeout"/> waits without limit. A failure to
        /// send goes to <paramref name="sendErrorHandler"/>, or is thrown without one.
        /// </summary>
        public uint SendRequest<TRequestData>(TRequestData requestData, SystemTypeCode targetSystemType, string targetSystemSubtype,
            TimeSpan timeout, EventHandler<ServerTimeoutEventArgs> timeoutCallback, SendErrorHandler sendErrorHandler)
            where TRequestData : ISerializable
        {
            QUAREVIAUtils.VerifyArgumentNotNull(requestData, "requestData");

            // Stays zero if building the request fails, and is then what the catch removes and
            // what the method returns.
            uint messageId = 0;
            try
            {
                var request = new Request<TRequestData>(_sessionManager.ClientROM, 0, _sessionManager.LoginSessionToken, requestData);
                messageId = request.MessageId;
                IUnicastChannel channel = _unicaster.GetChannel(targetSystemType);
                if (channel == null)
                {
                    // Thrown into this method's own catch, so a missing channel takes the same
                    // path as a failed send.
                    throw new InvalidOperationException(string.Format("There is no channel to {0}.", targetSystemType));
                }

                if (timeout > TimeSpan.Zero && timeoutCallback != null)
                {
                    // Added before sending, so a response arriving at once still finds the entry
                    // to remove; otherwise the entry would outlive its answer and time out later.
                    _pendingCalls.Add(new PendingCall(messageId, timeout, timeoutCallback));
                }

                Log.Debug("[MessageProcessorImpl.SendRequest] #{0} to {1}: {2}", messageId, targetSystemType, requestData);
                channel.SendMessage(MessageEnvelope.FromRequest(request).ToBytes(), PayloadDataType.Base);
            }
            catch (Exception ex)
            {
                // Runs before the cleanup, so exceptions it rethrows skip removal, logging and the
                // error handler.
                ex.RethrowIfFatal();
                // Stops the timeout callback from firing for a request that never went out.
                _pendingCalls.Remove(messageId);
                Log.Error(ex, "[MessageProcessorImpl.SendRequest] Request #{0} to {1} is not sent: {2}", messageId, targetSystemType, requestData);
                if (sendErrorHandler == null)
                {
                    // Rethrows with the original stack when the caller gave no error handler.
                    throw;
                }

                // With an error handler the failure is not thrown, and the id is still returned
                // even though nothing was sent.
                sendErrorHandler(requestData, ex);
            }

            return messageId;
        }

        /// <summary>
        /// The server-side members are implemented explicitly and each throws
        /// NotSupportedException, so they are hidden on the class and fail when called through the
        /// interface.
        /// </summary>
        void IMessageProcessor.RegisterAsyncRequestHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<Request<TMessageType>> messageHandler)
        {
            throw new NotSupportedException("The client's message processor takes no requests.");
        }

        void IMessageProcessor.RegisterSecureAsyncMessageHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<TMessageType> messageHandler)
        {
            throw new NotSupportedException();
        }

        void IMessageProcessor.RegisterSecureAsyncRequestHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<Request<TMessageType>> messageHandler)
        {
            throw new NotSupportedException("The client's message processor takes no requests.");
        }

        void IMessageProcessor.SetSyncInvoke(ISynchronizeInvoke syncInvoke)
        {
            throw new NotSupportedException();
        }

        TaskPriority IMessageProcessor.GetMessagePriority(Type messageType)
        {
            throw new NotSupportedException();
        }

        void IMessageProcessor.SendMessage(object message, bool compress, SystemTypeCode targetSystemType, bool closeChannelAfterSend, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            throw new NotSupportedException();
        }

        void IMessageProcessor.SendMessage(object message, bool compress, SystemTypeCode targetSystemType, string targetSystemSubtype, bool closeChannelAfterSend, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            throw new NotSupportedException();
        }

        void IMessageProcessor.SendMessage(object message, bool compress, int loginSessionId, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            throw new NotSupportedException();
        }

        void IMessageProcessor.SendMessage(object message, bool compress, ICollection<int> loginSessionIds, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            throw new NotSupportedException();
        }

        void IMessageProcessor.SendMessage(Type messageType, byte[] message, bool compress, int loginSessionId, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            throw new NotSupportedException();
        }

        uint IMessageProcessor.SendResponse<TResponseData>(IRequestMessage originalRequest, TResponseData responseData, bool compress, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            throw new NotSupportedException("The client's message processor takes no requests.");
        }

        void IMessageProcessor.ResendResponse(IResponseMessage response, bool compress, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfulHandler)
        {
            throw new NotSupportedException("The client's message processor takes no requests.");
        }

        uint IMessageProcessor.SendRequestUpstream<TRequestData>(IRequestMessage originalRequest, TRequestData requestData, SystemTypeCode targetSystemType, string targetSystemSubtype, SendErrorHandler sendErrorHandler)
        {
            throw new NotSupportedException("The client's message processor takes no requests.");
        }

        /// <summary>Stops taking messages.</summary>
        public void Dispose()
        {
            _unicaster.OnNewOutboundChannel -= onNewOutboundChannel;
            // Clearing the pending calls keeps timeout callbacks from firing after disposal.
            _pendingCalls.Clear();
            // Lets the consuming loop finish the calls already queued and then end the background
            // thread.
            _asyncCalls.CompleteAdding();
        }

        private void addHandler(Type messageType, object ownerKey, HandlerEntry handler)
        {
            // A non-null owner key is checked for because UnregisterMessageHandlers finds handlers
            // only by that key.
            QUAREVIAUtils.VerifyArgumentNotNull(ownerKey, "ownerKey");
            lock (_syncRoot)
            {
                List<KeyValuePair<object, HandlerEntry>> handlers;
                if (!_handlers.TryGetValue(messageType, out handlers))
                {
                    handlers = new List<KeyValuePair<object, HandlerEntry>>();
                    _handlers.Add(messageType, handlers);
                }

                // Duplicates are not filtered, so a handler registered twice is called twice per
                // message.
                handlers.Add(new KeyValuePair<object, HandlerEntry>(ownerKey, handler));
            }
        }

        private void onNewOutboundChannel(object sender, ChannelCreatedEventArgs e)
        {
            // Only the concrete channel class exposes OnMessageArrived here; channels of any other
            // type are logged and their messages never reach this processor.
            var channel = e.UnicastChannel as UnicastChannelImpl;
            if (channel == null)
            {
                Log.Warn("[MessageProcessorImpl.onNewOutboundChannel] Messages of channel '{0}' can't be received.", e.UnicastChannel);
                return;
            }

            channel.OnMessageArrived += onMessageArrived;
        }

        private void onMessageArrived(object sender, MessageArrivedEventArgs e)
        {
            MessageEnvelope envelope;
            try
            {
                // Bytes that fail to decode are logged and dropped, so one bad message does not
                // affect later ones.
                envelope = MessageEnvelope.FromBytes(e.Message);
            }
            catch (Exception ex)
            {
                ex.RethrowIfFatal();
                Log.Error(ex, "[MessageProcessorImpl.onMessageArrived] A message of {0} bytes can't be read.", e.Message.Length);
                return;
            }

            object message;
            switch (envelope.Kind)
            {
                case MessageEnvelope.RESPONSE:
                    // An arrived response ends its request's timeout tracking whether or not any
                    // handler takes it.
                    _pendingCalls.Remove(envelope.MessageId);
                    // Builds Response<T> from the runtime type of the data, so response data of
                    // type Foo reaches handlers registered for Response<Foo>; the envelope is
                    // passed as the IRequestMessage the response answers.
                    message = Activator.CreateInstance(typeof(Response<>).MakeGenericType(envelope.Data.GetType()), envelope, envelope.Data);
                    break;
                case MessageEnvelope.MESSAGE:
                    message = envelope.Data;
                    break;
                default:
                    // Requests and unknown kinds are logged and dropped.
                    Log.Warn("[MessageProcessorImpl.onMessageArrived] Message {0} is not taken by a client.", envelope);
                    return;
            }

            List<HandlerEntry> handlers;
            lock (_syncRoot)
            {
                List<KeyValuePair<object, HandlerEntry>> registered;
                // The list is copied under the lock so handlers run outside it and may register or
                // unregister without changing the list being enumerated; lookup is by exact type,
                // so handlers of a base type or interface get nothing.
                handlers = _handlers.TryGetValue(message.GetType(), out registered)
                    ? registered.Select(handler => handler.Value).ToList()
                    : new List<HandlerEntry>();
            }

            if (handlers.Count == 0)
            {
                Log.Warn("[MessageProcessorImpl.onMessageArrived] No handler for {0}.", envelope);
            }

            // Null entries from RegisterNullMessageHandler are skipped here after having
            // suppressed the warning above.
            foreach (HandlerEntry handler in handlers.Where(handler => handler.Handler != null))
            {
                // The closure must capture this iteration's entry, not a shared variable.
                HandlerEntry entry = handler;
                if (entry.IsAsync)
                {
                    // Queued calls run later on the processor's thread, in the order they were
                    // queued across all messages.
                    _asyncCalls.TryAdd(() => invoke(entry, message));
                }
                else
                {
                    invoke(entry, message);
                }
            }
        }

        private static void invoke(HandlerEntry handler, object message)
        {
            try
            {
                // The zero is passed as the channel or group id that handlers take as their second
                // argument.
                handler.Handler.DynamicInvoke(message, 0);
            }
            catch (Exception ex)
            {
                ex.RethrowIfFatal();
                // DynamicInvoke wraps a handler's exception in TargetInvocationException, so the
                // inner exception is logged when present; a failing handler does not stop the
                // handlers after it.
                Log.Error(ex.InnerException ?? ex, "[MessageProcessorImpl.invoke] Handler of {0} failed.", message);
            }
        }

        private void processAsyncCalls()
        {
            // Blocks while the queue is empty and ends after CompleteAdding once the queue is
            // drained; invoke catches handler failures other than those RethrowIfFatal passes on,
            // so they do not end this loop.
            foreach (Action call in _asyncCalls.GetConsumingEnumerable())
            {
                call();
            }
        }
    }
}
