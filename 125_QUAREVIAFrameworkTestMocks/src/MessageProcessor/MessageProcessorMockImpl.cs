/*
 * Fake message processor for tests. Handlers registered per message type are kept in a dictionary
 * and run by EmulateObjectArrival. Every outgoing message, request and response is recorded in
 * lists, which tests inspect through SentMessages, SentRequests and SentResponses. Sends signal
 * AutoResetEvent handles so a test thread can wait for code on another thread, and recording
 * happens under _synchObject. ThrowException and ExceptionToRaise make sends report failure
 * through the error handler, and requests are kept as PendingCall entries so EmulateTimeout can
 * later fire their timeout callbacks.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.PendingCalls;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Communication;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Communication;
using QUAREVIA.Framework.Service.Queuing;

namespace QUAREVIA.Framework.Test.Mocks.MessageProcessor
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class MessageProcessorMockImpl : IMessageProcessor
    {
        /// <summary>
        /// Fixed identity values put into every request built by SendRequest and
        /// SendRequestUpstream.
        /// </summary>
        private const int SYSTEM_ID = 0;
        private static readonly Guid LOGIN_SESSION_TOKEN = Guid.Empty;
        private const int LOGIN_SESSION_ID = 0;

        /// <summary>
        /// Holds one combined delegate per exact message type. The owner key is never stored, so
        /// handlers cannot be told apart by owner.
        /// </summary>
        private readonly IDictionary<Type, MulticastDelegate> _handlers = new Dictionary<Type, MulticastDelegate>();
        /// <summary>
        /// Filled only by the registration overloads that take a priority; read by
        /// GetMessagePriority.
        /// </summary>
        private readonly IDictionary<Type, TaskPriority> _priorities = new Dictionary<Type, TaskPriority>();
        
        private readonly IList<object> _sentMessages = new List<object>();
        /// <summary>
        /// Runs parallel to _sentMessages: entry i holds the session or target number passed with
        /// message i.
        /// </summary>
        private readonly IList<int> _sentMessageSessions = new List<int>();

        private readonly IList<PendingCall> _sentRequests = new List<PendingCall>();
        private readonly IList<IResponseMessage> _sentResponses = new List<IResponseMessage>();

        /// <summary>
        /// Each Set releases one waiting thread and then resets itself, so a test waits once per
        /// expected signal.
        /// </summary>
        public readonly AutoResetEvent SentRequestWaitHandle = new AutoResetEvent(false);
        public readonly AutoResetEvent SentResponsesWaitHandle = new AutoResetEvent(false);
        public readonly AutoResetEvent SentMessageWaitHandle = new AutoResetEvent(false);
        public event EventHandler<FailureEventArgs> MessageProcessingFailed;
        public event EventHandler<StatisticsUpdatedEventArgs> StatisticsUpdated;

        private bool _throwException;
        /// <summary>
        /// When set, SentResponsesWaitHandle is signalled only when the number of recorded
        /// responses equals this value.
        /// </summary>
        public int? ExpectedResponseCount;

        private Exception _exception = new Exception("Could not send message");
        private readonly object _synchObject = new object();

        #region IMessageProcessor Members

        /// <summary>
        /// ownerKey is ignored, and a second handler for the same type is chained onto the first
        /// rather than replacing it.
        /// </summary>
        public void RegisterMessageHandler<TMessageType>(object ownerKey, MessageArrivedHandler<TMessageType> messageHandler)
        {
            registerMessageHandler<TMessageType>(messageHandler);
        }

        public void RegisterAsyncRequestHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<Request<TMessageType>> messageHandler) where TMessageType : ISerializable
        {
            registerMessageHandler<Request<TMessageType>>(priority, messageHandler);
        }

        public void RegisterAsyncMessageHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<TMessageType> messageHandler)
        {
            registerMessageHandler<TMessageType>(priority, messageHandler);
        }

        public void RegisterSecureAsyncMessageHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<TMessageType> messageHandler)
        {
            registerMessageHandler<TMessageType>(priority, messageHandler);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the public method, so both call paths
        /// register the same way.
        /// </summary>
        void IMessageProcessor.RegisterSecureAsyncMessageHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<TMessageType> messageHandler)
        {
            RegisterSecureAsyncMessageHandler<TMessageType>(ownerKey, priority, messageHandler);
        }

        public void RegisterSecureAsyncRequestHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<Request<TMessageType>> messageHandler)
            where TMessageType : ISerializable
        {
            registerMessageHandler<Request<TMessageType>>(priority, messageHandler);
        }

        public void RegisterNullMessageHandler<TMessageType>(object ownerKey)
        {
            // Registers a do-nothing handler taking object under TMessageType, so arriving
            // messages of that type are accepted and dropped. No priority is recorded.
            registerMessageHandler<TMessageType>(new MessageArrivedHandler<object>(emptyMessageHandler));
        }

        private static void emptyMessageHandler(object message, int channelOrGroupId)
        {
        }

        public void UnregisterMessageHandlers(object ownerKey)
        {
            // Removes the handlers of every owner, not only ownerKey; recorded priorities stay.
            _handlers.Clear();
        }

        public void SetSyncInvoke(ISynchronizeInvoke syncInvoke)
        {
            throw new NotImplementedException();
        }

        public void SendMessage(object message, bool compress, SystemTypeCode targetSystemType, bool closeChannelAfterSend, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            // The system type code is cast to int and passed as the session id, so
            // SentMessageSessions holds that code for these sends. The subtype and
            // closeChannelAfterSend are ignored.
            SendMessage(message, compress, (int) targetSystemType, sendErrorHandler, sendSuccessfullyHandler);
        }

        public void SendMessage(object message, bool compress, SystemTypeCode targetSystemType, string targetSystemSubtype, bool closeChannelAfterSend, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            SendMessage(message, compress, (int) targetSystemType, sendErrorHandler, sendSuccessfullyHandler);
        }

        public void SendMessage(object message, bool compress, int loginSessionId, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            // Failure is reported only through the error handler and no exception is thrown, so
            // without a handler ThrowException has no effect.
            if (sendErrorHandler != null && _throwException)
            {
                sendErrorHandler(message, ExceptionToRaise);
            }

            // Recording, the success callback and the signal all happen under the lock, which
            // keeps the two lists aligned when several threads send.
            lock(_synchObject)
            {
                _sentMessages.Add(message);
                _sentMessageSessions.Add(loginSessionId);

                messageSentSuccessfully(message, sendSuccessfullyHandler);

                SentMessageWaitHandle.Set();
            }
        }

        /// <summary>
        /// Each session id goes through the single-session overload with no success handler, giving
        /// one entry per id; for example, ids {4, 7} add the message twice. The success handler
        /// then runs once for the whole call. An empty collection records nothing but still calls
        /// the handler and signals.
        /// </summary>
        public void SendMessage(object message, bool compress, ICollection<int> loginSessionIds, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            foreach(int loginSessionId in loginSessionIds)
            {
                SendMessage(message, compress, loginSessionId, sendErrorHandler, null);
            }

            messageSentSuccessfully(message, sendSuccessfullyHandler);

            SentMessageWaitHandle.Set();
        }

        public void SendMessage(Type messageType, byte[] message, bool compress, int loginSessionId, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            if (sendErrorHandler != null && _throwException)
            {
                sendErrorHandler(message, ExceptionToRaise);
                // A failed send returns here, so nothing is recorded and the wait handle stays
                // unset.
                return;
            }

            lock (_synchObject)
            {
                // The raw byte array is what gets recorded; messageType is not used.
                _sentMessages.Add(message);
                _sentMessageSessions.Add(loginSessionId);

                messageSentSuccessfully(message, sendSuccessfullyHandler);

                SentMessageWaitHandle.Set();
            }
        }

        public uint SendResponse<TResponseData>(IRequestMessage originalRequest, TResponseData responseData, bool compress,
            SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler) where TResponseData : ISerializable
        {
            // Wraps the data in a response tied to the original request; the response's MessageId
            // is returned to the caller.
            var response = new Response<TResponseData>(originalRequest, responseData);

            lock (_synchObject)
            {
                _sentResponses.Add(response);

                messageSentSuccessfully(response, sendSuccessfullyHandler);

                // For example, with ExpectedResponseCount 3 only the third recorded response
                // signals; with no value set, every response signals.
                if (!ExpectedResponseCount.HasValue || ExpectedResponseCount == _sentResponses.Count)
                {
                    SentResponsesWaitHandle.Set();
                }
            }

            return response.MessageId;
        }

        public void ResendResponse(IResponseMessage response, bool compress, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfulHandler)
        {
            // Only records the response: there is no success callback and no signal.
            lock (_synchObject)
            {
                _sentResponses.Add(response);
            }
        }

        public uint SendRequest<TRequestData>(TRequestData requestData, SystemTypeCode targetSystemType,
            string targetSystemSubtype, TimeSpan timeout, EventHandler<ServerTimeoutEventArgs> timeoutCallback,
            SendErrorHandler sendErrorHandler) where TRequestData : ISerializable
        {
            // Built with the fixed system id, session id and token constants.
            var request = new Request<TRequestData>(SYSTEM_ID, LOGIN_SESSION_ID, LOGIN_SESSION_TOKEN, requestData);

            // The pending call always gets a one-second timeout, whatever timeout is passed. The
            // callback is kept for EmulateTimeout, and targetSystemType, the subtype and
            // sendErrorHandler are not used.
            lock (_synchObject)
            {
                // emulate timeout
                _sentRequests.Add(new PendingCall(request, TimeSpan.FromSeconds(1), timeoutCallback));

                SentRequestWaitHandle.Set();
            }

            return request.MessageId;
        }

        public uint SendRequest<TRequestData>(TRequestData requestData, SystemTypeCode targetSystemType, string targetSystemSubtype, SendErrorHandler sendErrorHandler) where TRequestData : ISerializable
        {
            // Forwards with a one-minute timeout and no callback, so EmulateTimeout has nothing to
            // invoke for these requests.
            return SendRequest(requestData, targetSystemType, targetSystemSubtype, TimeSpan.FromMinutes(1), null, sendErrorHandler);
        }

        public uint SendRequestUpstream<TRequestData>(IRequestMessage originalRequest, TRequestData requestData, SystemTypeCode targetSystemType, string targetSystemSubtype, SendErrorHandler sendErrorHandler) where TRequestData : ISerializable
        {
            var request = new Request<TRequestData>(SYSTEM_ID, LOGIN_SESSION_TOKEN, requestData, originalRequest);
            // Recorded without a timeout callback and without setting SentRequestWaitHandle.
            lock (_synchObject)
            {
                _sentRequests.Add(new PendingCall(request, TimeSpan.FromSeconds(1), null));
            }

            return request.MessageId;
        }

        public IList<IRequestMessage> SentRequests
        {
            get
            {
                // Builds a read-only snapshot of the request objects, so later sends don't appear
                // in a list that was already returned.
                var requests = new List<IRequestMessage>();
                foreach (var kvp in _sentRequests)
                {
                    requests.Add((IRequestMessage)kvp.PendingObject);
                }
                return requests.AsReadOnly();
            }
        }

        /// <summary>
        /// Unlike SentRequests, this and the two properties below return the live lists, which keep
        /// changing as sends go on.
        /// </summary>
        public IList<IResponseMessage> SentResponses
        {
            get { return _sentResponses; }
        }

        public IList<object> SentMessages
        {
            get { return _sentMessages; }
        }

        public IList<int> SentMessageSessions
        {
            get { return _sentMessageSessions; }
        }

        public bool ThrowException
        {
            get { return _throwException; }
            set { _throwException = value; }
        }

        public Exception ExceptionToRaise
        {
            get { return _exception; }
            set
            {
                // Null restores the default exception, so the error handler never receives null.
                _exception = value ?? new Exception("Could not send message");
            }
        }

        public void ClearSentMessages()
        {
            _sentRequests.Clear();

            _sentResponses.Clear();

            _sentMessages.Clear();

            _sentMessageSessions.Clear();

            // Resetting the handles stops a signal left over from an earlier test from releasing a
            // wait in the next one.
            SentRequestWaitHandle.Reset();
            SentResponsesWaitHandle.Reset();
        }

        public void EmulateObjectArrival(object message)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(message, "message");

            MulticastDelegate handler;
            // The lookup uses the exact runtime type, so a message of a derived type does not
            // reach a handler registered for its base type.
            if (_handlers.TryGetValue(message.GetType(), out handler))
            {
                foreach (var del in handler.GetInvocationList())
                {
                    try
                    {
                        // Each handler gets the message and the fixed session id, and the handlers
                        // run in registration order.
                        del.DynamicInvoke(message, LOGIN_SESSION_ID);
                    }
                    catch (TargetInvocationException e)
                    {
                        // DynamicInvoke wraps handler exceptions, so rethrowing the inner one lets
                        // tests catch the handler's own exception type. Any handlers later in the
                        // list are skipped.
                        throw e.InnerException;
                    }
                }
            }
        }

        public void EmulateTimeout<TRequestData>(Request<TRequestData> request) where TRequestData : ISerializable
        {
            foreach (PendingCall pendingCall in _sentRequests)
            {
                // Compares each stored request with Equals and calls every matching entry that has
                // a callback, passing it the pending call.
                if (pendingCall.PendingObject.Equals(request)
                    && pendingCall.TimeoutCallback != null)
                {
                    pendingCall.TimeoutCallback(this, new ServerTimeoutEventArgs(pendingCall));
                }
            }
        }

        public TaskPriority GetMessagePriority(Type messageType)
        {
            // Types registered without a priority, for example through RegisterMessageHandler or
            // RegisterNullMessageHandler, throw InvalidDataException here.
            if (!_priorities.TryGetValue(messageType, out var priority))
            {
                throw new InvalidDataException(string.Format("No priority is defined for the message {0}", messageType));
            }

            return priority;
        }

        #endregion

        /// <summary>
        /// Chains the new handler onto any existing one for the type using Delegate.Combine. A null
        /// handler throws ArgumentNullException before anything changes.
        /// </summary>
        private void registerMessageHandler<TMessageType>(MulticastDelegate messageHandler)
        {
            if (messageHandler == null)
            {
                throw new ArgumentNullException("messageHandler");
            }

            Type messageType = typeof(TMessageType);

            if (_handlers.TryGetValue(messageType, out var oldHandler))
            {
                messageHandler = (MulticastDelegate)Delegate.Combine(oldHandler, messageHandler);
            }

            _handlers[messageType] = messageHandler;
        }

        /// <summary>
        /// Works like the overload above and also stores the priority; a later registration for the
        /// same type overwrites the earlier priority.
        /// </summary>
        private void registerMessageHandler<TMessageType>(TaskPriority priority, MulticastDelegate messageHandler)
        {
            if (messageHandler == null)
            {
                throw new ArgumentNullException("messageHandler");
            }

            Type messageType = typeof(TMessageType);

            if (_handlers.TryGetValue(messageType, out var oldHandler))
            {
                messageHandler = (MulticastDelegate)Delegate.Combine(oldHandler, messageHandler);
            }

            _handlers[messageType] = messageHandler;
            _priorities[messageType] = priority;
        }

        /// <summary>
        /// The success callback always receives bytes. ISerializable messages are serialized with
        /// SerializationFactory first, byte arrays are passed as they are, and any other type gets
        /// no callback.
        /// </summary>
        private void messageSentSuccessfully(object message, SendSuccessfullyHandler sendSuccessfullyHandler)
        {
            if (message is ISerializable serializable)
            {
                if (sendSuccessfullyHandler != null)
                {
                    sendSuccessfullyHandler(SerializationFactory.SerializeObject(EntireMessageFlags.None,
                        SerializationFactory.NewSerializationObject(serializable)).Bytes);
                }
            }
            else
            {
                if (message is byte[] bytes)
                {
                    if (sendSuccessfullyHandler != null)
                    {
                        sendSuccessfullyHandler(bytes);
                    }
                }
            }
        }

        public void FireMessageProcessingFailedEvent()
        {
            // Raises the event with a null sender and null args. A subscriber is required, because
            // the event is invoked without a null check.
            MessageProcessingFailed(null,null);
        }

        public void FireStatisticsUpdatedEvent()
        {
            // Same as above, for StatisticsUpdated.
            StatisticsUpdated(null, null);
        }
    }
}
