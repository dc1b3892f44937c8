namespace QUAREVIA.Framework.Core.MessageProcessorContract
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.Utility.PendingCalls;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.Service.Queuing;

    /// <summary>
    /// Sends requests, responses and messages to other systems and hands arriving messages to the
    /// handlers registered for their type.
    /// </summary>
    public interface IMessageProcessor
    {
        /// <summary>Raised when processing an arrived message failed.</summary>
        event EventHandler<FailureEventArgs> MessageProcessingFailed;

        /// <summary>Raised when the processing statistics are updated.</summary>
        event EventHandler<StatisticsUpdatedEventArgs> StatisticsUpdated;

        /// <summary>Registers a handler of a message type, called on the receiving thread.</summary>
        void RegisterMessageHandler<TMessageType>(object ownerKey, MessageArrivedHandler<TMessageType> messageHandler);

        /// <summary>Registers a handler of requests of a data type, called on a worker thread.</summary>
        void RegisterAsyncRequestHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<Request<TMessageType>> messageHandler) where TMessageType : ISerializable;

        /// <summary>Registers a handler of a message type, called on a worker thread.</summary>
        void RegisterAsyncMessageHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<TMessageType> messageHandler);

        /// <summary>Registers a handler of a message type of validated sessions, called on a worker thread.</summary>
        void RegisterSecureAsyncMessageHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<TMessageType> messageHandler);

        /// <summary>Registers a handler of requests of validated sessions, called on a worker thread.</summary>
        void RegisterSecureAsyncRequestHandler<TMessageType>(object ownerKey, TaskPriority priority, MessageArrivedHandler<Request<TMessageType>> messageHandler) where TMessageType : ISerializable;

        /// <summary>Registers that messages of a type are accepted and dropped.</summary>
        void RegisterNullMessageHandler<TMessageType>(object ownerKey);

        /// <summary>Removes the handlers registered with an owner key.</summary>
        void UnregisterMessageHandlers(object ownerKey);

        /// <summary>Sets the object that synchronous handlers are invoked through.</summary>
        void SetSyncInvoke(ISynchronizeInvoke syncInvoke);

        /// <summary>Priority registered for a message type.</summary>
        TaskPriority GetMessagePriority(Type messageType);

        /// <summary>Sends a message to a system type.</summary>
        void SendMessage(object message, bool compress, SystemTypeCode targetSystemType, bool closeChannelAfterSend, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler);

        /// <summary>Sends a message to a system type and subtype.</summary>
        void SendMessage(object message, bool compress, SystemTypeCode targetSystemType, string targetSystemSubtype, bool closeChannelAfterSend, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler);

        /// <summary>Sends a message to a login session.</summary>
        void SendMessage(object message, bool compress, int loginSessionId, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler);

        /// <summary>Sends a message to login sessions.</summary>
        void SendMessage(object message, bool compress, ICollection<int> loginSessionIds, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler);

        /// <summary>Sends a serialized message of a type to a login session.</summary>
        void SendMessage(Type messageType, byte[] message, bool compress, int loginSessionId, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler);

        /// <summary>Sends the response to a request; returns the response's message id.</summary>
        uint SendResponse<TResponseData>(IRequestMessage originalRequest, TResponseData responseData, bool compress, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfullyHandler) where TResponseData : ISerializable;

        /// <summary>Sends a response again.</summary>
        void ResendResponse(IResponseMessage response, bool compress, SendErrorHandler sendErrorHandler, SendSuccessfullyHandler sendSuccessfulHandler);

        /// <summary>
        /// Sends a request; <paramref name="timeoutCallback"/> is called when no response arrives
        /// within <paramref name="timeout"/>. Returns the request's message id.
        /// </summary>
        uint SendRequest<TRequestData>(TRequestData requestData, SystemTypeCode targetSystemType, string targetSystemSubtype, TimeSpan timeout, EventHandler<ServerTimeoutEventArgs> timeoutCallback, SendErrorHandler sendErrorHandler) where TRequestData : ISerializable;

        /// <summary>Sends a request; returns its message id.</summary>
        uint SendRequest<TRequestData>(TRequestData requestData, SystemTypeCode targetSystemType, string targetSystemSubtype, SendErrorHandler sendErrorHandler) where TRequestData : ISerializable;

        /// <summary>Forwards a request upstream on behalf of an original request; returns its message id.</summary>
        uint SendRequestUpstream<TRequestData>(IRequestMessage originalRequest, TRequestData requestData, SystemTypeCode targetSystemType, string targetSystemSubtype, SendErrorHandler sendErrorHandler) where TRequestData : ISerializable;
    }
}
