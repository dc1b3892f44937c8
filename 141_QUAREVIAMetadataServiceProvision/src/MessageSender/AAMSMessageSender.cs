/*
 * Forwards XML requests to AAMS over one shared unicast channel. SendRequests parses the incoming
 * document, takes each child of its root as one request, groups them into batches of BatchSlice
 * items and sends each batch wrapped in a Batch element as an AARequestMessage. GetInstance builds
 * one instance lazily. The channel is acquired on first use and forgotten when it reports closing,
 * so the next send acquires a new one. Sending and every change to the channel happen under the
 * same lock, and failures are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Communication;
using QUAREVIA.Metadata.Domain.Metadata;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.AutoAddMessages;
using QUAREVIA.Metadata.Domain.Metadata.TcpServ;

namespace QUAREVIA.Metadata.Service.Provisioning.MessageSender
{
    /// <summary>
    /// Sends AAMS a message and receives a response.
    /// </summary>
    public class AAMSMessageSender
    {
        private const string LOG_PREFIX = "[AAMSMessageSender]";

        /// <summary>
        /// Upper bound, in characters, on how much of an incoming request is copied into an error
        /// log entry.
        /// </summary>
        private const int INCOMING_REQUEST_MAX_LOG_LENGTH = 2000;

        /// <summary>
        /// Describes one call to SendRequests: the XML whose root children are the individual
        /// requests, who sent it, how many requests go into each batch and the message type to send
        /// them as.
        /// </summary>
        public class RequestInfo
        {
            public string RequestsXml;
            public RequestorType RequestorType;
            public int BatchSlice;
            public MessageType MessageType;

            /// <summary>
            /// Without a message type, the requests are sent as SaveMetaData.
            /// </summary>
            public RequestInfo(string requestsXml, RequestorType requestorType, int batchSlice)
            {
                RequestsXml = requestsXml;
                RequestorType = requestorType;
                BatchSlice = batchSlice;
                MessageType = MessageType.SaveMetaData;
            }

            public RequestInfo(string requestsXml, RequestorType requestorType, int batchSlice, MessageType messageType)
            {
                RequestsXml = requestsXml;
                RequestorType = requestorType;
                BatchSlice = batchSlice;
                MessageType = messageType;
            }
        }

        private static AAMSMessageSender _instance;

        private readonly IUnicaster _unicaster;

        private IUnicastChannel _unicastChannel;

        private readonly object _syncObj = new object();

        private AAMSMessageSender(IUnicaster unicaster)
        {
            _unicaster = unicaster;
        }

        /// <summary>
        /// Only the first call builds the instance, using that call's componentManager and its
        /// unicaster named "TCP Socket to AAMS"; later calls return the same instance and ignore
        /// their argument.
        /// </summary>
        public static AAMSMessageSender GetInstance(ComponentManager componentManager)
        {
            if (_instance == null)
            {
                IUnicaster unicaster = componentManager.GetInstance<IUnicaster>("TCP Socket to AAMS");
                IMessageProcessor messageProcessor = componentManager.GetInstance<IMessageProcessor>();

                _instance = new AAMSMessageSender(unicaster);
                // registering nonexistent message type so that messageProcessor will be gracefully
                // dismiss response from AAMS with SystemTypeCode null (the handler is going to be dummy)
                SerializationFactory.RegisterMessage(TcpServMessageType.TcpServUndefined, typeof(TcpServUndefinedMessage));
                // With no message processor available the message type is still registered, but no
                // handler is attached.
                if (messageProcessor != null)
                {
                    messageProcessor.RegisterNullMessageHandler<TcpServUndefinedMessage>(_instance);
                }
            }
            return _instance;
        }

        /// <summary>
        /// Exceptions from parsing or sending are caught and logged, so the caller never sees a
        /// failure. Example: 5 root children with BatchSlice 2 go out as batches of 2, 2 and 1;
        /// with BatchSlice 0 the count never matches, so all 5 go out together in the final batch.
        /// </summary>
        public void SendRequests(RequestInfo requestInfo)
        {
            // send request to AAMS and receive a response in this method synchronously
            lock (_syncObj)
            {
                try
                {
                    int batchSlice = requestInfo.BatchSlice;

                    // A negative slice is replaced by 1, so each request is then sent in its own
                    // batch.
                    if (batchSlice < 0)
                    {
                        Log.Info("{0} Batch slice is negative: {1}, using value 1 instead.", LOG_PREFIX, batchSlice);
                        batchSlice = 1;
                    }

                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities named in
                    // the request.
                    xDoc.XmlResolver = null;
                    xDoc.LoadXml(requestInfo.RequestsXml);

                    XmlNode root = xDoc.DocumentElement;
                    // The logged request is cut to its first INCOMING_REQUEST_MAX_LOG_LENGTH
                    // characters.
                    if (root == null)
                    {
                        Log.Error("{0} There's no root element in the passed request: {1}.", LOG_PREFIX, 
                            requestInfo.RequestsXml.Length > INCOMING_REQUEST_MAX_LOG_LENGTH ? 
                            requestInfo.RequestsXml.Substring(0, INCOMING_REQUEST_MAX_LOG_LENGTH) : requestInfo.RequestsXml);
                        return;
                    }

                    // Acquired once before batching, so every batch in this call goes through the
                    // same channel object.
                    IUnicastChannel unicastChannel = getOrAcquireChannel();

                    if (root.ChildNodes.Count > 0)
                    {
                        List<string> aamsRequests = new List<string>();

                        // separating the incoming XML in XmlNodes and then sending a request with slices of nodes
                        foreach (XmlNode node in root.ChildNodes)
                        {
                            aamsRequests.Add(node.OuterXml);

                            if (aamsRequests.Count == batchSlice)
                            {
                                sendRequestsToAAMS(unicastChannel, requestInfo.RequestorType, requestInfo.MessageType, aamsRequests);
                                // Cleared after each send, so the list only ever holds the current
                                // partial batch.
                                aamsRequests.Clear();
                            }
                        }

                        // Sends the remainder when the child count is not a multiple of the slice.
                        if (aamsRequests.Count > 0)
                        {
                            sendRequestsToAAMS(unicastChannel, requestInfo.RequestorType, requestInfo.MessageType, aamsRequests);
                        }

                    }
                    else
                    {
                        Log.Warn("[AAMSMessageSender] No requests to send.");
                    }
                }
                catch (Exception e)
                {
                    string reqXml = requestInfo.RequestsXml;
                    Log.Error(e, "{0} Failed to handle incoming XML from requestor {1}: {2}", LOG_PREFIX, 
                        Enum.GetName(typeof(RequestorType), requestInfo.RequestorType),
                        reqXml.Length > INCOMING_REQUEST_MAX_LOG_LENGTH ? reqXml.Substring(0, INCOMING_REQUEST_MAX_LOG_LENGTH) : reqXml);
                }
            }
        }

        /// <summary>
        /// Called while SendRequests already holds _syncObj; Monitor locks are reentrant on the
        /// same thread, so this does not block. The close handler is attached once for each channel
        /// acquired.
        /// </summary>
        private IUnicastChannel getOrAcquireChannel()
        {
            lock (_syncObj)
            {
                if (_unicastChannel == null)
                {
                    _unicastChannel = _unicaster.GetChannel(QUAREVIA.Framework.Core.ComponentsContract.SystemTypeCode.AAMS);
                    _unicastChannel.OnClose += channel_OnClose;
                }
                return _unicastChannel;
            }
        }

        /// <summary>
        /// Detaches itself and forgets the channel so the next getOrAcquireChannel call asks the
        /// unicaster for a new one.
        /// </summary>
        private void channel_OnClose(object sender, ChannelClosedEventArgs e)
        {
            lock (_syncObj)
            {
                _unicastChannel.OnClose -= channel_OnClose;
                _unicastChannel = null;
            }
        }

        private void sendRequestsToAAMS(IUnicastChannel unicastChannel, RequestorType requestorType, MessageType messageType, List<string> requests)
        {
            // Request fragments are joined with no separator, so <A/> and <B/> become
            // <Batch><A/><B/></Batch>.
            string requestsXml = string.Format("<Batch>{0}</Batch>", String.Join("", requests.ToArray()));
            AARequestMessage request = new AARequestMessage(messageType, requestorType, requestsXml);

            Log.Info("{0} Sending {1} request to AAMS: {2}", LOG_PREFIX, messageType, request);

            unicastChannel.SendMessage(request.GetRawMessage(), PayloadDataType.None);
        }
    }
}
