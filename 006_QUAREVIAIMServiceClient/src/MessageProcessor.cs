/*
 * Turns a user session's chat, headline and file packets into typed messages, and sends messages
 * and files out through that session. The constructor and each Login status change attach packet
 * handlers and ask the server-side interceptor for cached messages. Session status and role events
 * set two flags that decide which incoming traffic is handled now and which is handed back to the
 * interceptor to be saved for later. When a category becomes newly allowed, the saved messages are
 * requested again. Received messages collect in per-type unread lists until a caller marks them
 * read, and subscribers are notified per message type. Outgoing files are tracked through three
 * maps, from packet ID to stream ID to peer, as the bytestream manager's events report progress.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.Bytestreams;
using Coversant.SoapBox.Core.Message;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Domain.Data.Protocol;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ClientContract.Events;

namespace QUAREVIA.IM.Service.Client
{
    /// <summary>
    /// Sorts message traffic by exact type: chat, broadcast, CSP and file messages each have their
    /// own unread list and their own handler key in the two handler lists.
    /// </summary>
    internal sealed class MessageProcessor:IMessageProcessor
    {
        /// <summary>
        /// User name that initialize passes to GetUserJabberID to resolve the technical support
        /// contact.
        /// </summary>
        private const string TECH_SUPPORT_ADDRESS = "TechSupportAddress";
        /// <summary>
        /// Folder name under the user's Personal folder. The constructor and getDownloadPath both
        /// build the same path from it.
        /// </summary>
        private const string DOWNLOAD_FOLDER = "My Received Files";
        private IUserSession _session;
        /// <summary>
        /// Set only when initialize runs against a valid session.
        /// </summary>
        private JabberID _techSupport;

        /// <summary>
        /// Both flags start false, so any message that arrives before the first session event has
        /// set them is delayed rather than processed.
        /// </summary>
        private bool _cspMessagesAllowed;
        /// <summary>
        /// Covers chat (peer-to-peer) and broadcast traffic. CSP traffic is governed by
        /// _cspMessagesAllowed alone.
        /// </summary>
        private bool _notCSPMessagesAllowed;
        private readonly string _persistentDownloadFolder;
        private readonly string _temporaryDownloadFolder;

        #region Messages download

        private object _syncRoot = new object();
        /// <summary>
        /// Used as a set of message IDs already delivered to subscribers. The values are always
        /// null. registerMessage locks on this dictionary itself.
        /// </summary>
        private Dictionary<string, object> _processedMessages = new Dictionary<string, object>();
        /// <summary>
        /// A separate set of message IDs already sent to the interceptor for saving. Because it is
        /// separate from _processedMessages, a delayed message can still be processed once when the
        /// interceptor sends it back.
        /// </summary>
        private Dictionary<string, object> _delayedMessages = new Dictionary<string, object>();

        /// <summary>
        /// Messages are added on receipt and removed only through MakeMessageRead, so these lists
        /// grow until the caller acknowledges each message.
        /// </summary>
        private readonly List<ChatMessage> _unreadChatMessages = new List<ChatMessage>();
        private readonly List<BroadcastMessage> _unreadBroadcastMessages = new List<BroadcastMessage>();
        private readonly List<CspMessage> _unreadCspMessages = new List<CspMessage>();
        private readonly List<FileMessage> _unreadFileMessages = new List<FileMessage>();
        /// <summary>
        /// Keyed by the exact message Type. EventHandlerList combines every handler added under the
        /// same key into one delegate.
        /// </summary>
        private EventHandlerList _messageReceivedEventHandlers = new EventHandlerList();
        private EventHandlerList _messageReadEventHandlers = new EventHandlerList();
        
        #endregion Messages download
        
        #region File Sending

        /// <summary>
        /// Holds a send callback from SendFile until the bytestream manager reports which stream
        /// carries the packet. onByteStreamBeforePacketSend then moves the entry into
        /// _callbackByStreamId.
        /// </summary>
        private Dictionary<string, FileSending> _callbackByPacketId = new Dictionary<string, FileSending>();
        private Dictionary<string, FileSending> _callbackByStreamId = new Dictionary<string, FileSending>();
        /// <summary>
        /// Maps the recipient user name to the active outgoing stream ID. This map is what
        /// DoesSendFileStreamExist and CancelSendFileStream consult.
        /// </summary>
        private Dictionary<string, string> _sendFileSessions = new Dictionary<string, string>();
        /// <summary>
        /// Serialises the pick of a unique download file name, so two files received at once within
        /// this instance do not choose the same free name.
        /// </summary>
        private object _fileNameLock = new object();

        #endregion
        #region Constructors
        public MessageProcessor(IUserSession session)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(session, "session");
            // The files this class saves are written under this Personal-folder path, through
            // getNewFileName.
            _persistentDownloadFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DOWNLOAD_FOLDER);
            _temporaryDownloadFolder = Path.Combine(Path.GetTempPath(), "CQGIM");
            try
            {
                // Directory.Delete without the recursive flag throws if the folder is missing or
                // not empty. The empty catch lets construction go on in either case.
                Directory.Delete(_temporaryDownloadFolder);
            }
            catch
            {
            }
            // Session events are hooked before initialize runs, so a later reconnect or status
            // change re-runs initialize and the permission logic.
            _session = session;
            _session.ConnectionStatusChanged += sessionConnectionStatusChanged;
            _session.UserStatusChanged += _session_UserStatusChanged;
            _session.UserRoleChanged += _session_UserRoleChanged;
            // Attaches the handlers now if the session is already valid. The allow flags stay
            // false until a status, role or connection event arrives.
            initialize();
        }
        #endregion

        #region InstantMessage methods and events
        void IMessageProcessor.SendMessage(Message message)
        {
            // Only chat, broadcast and CSP messages can be sent here. A FileMessage reaches the
            // NotSupportedException branch and must go through SendFile instead.
            _session.CheckSession();
            if(message is ChatMessage)
                sendChatMessage((ChatMessage)message);
            else if (message is BroadcastMessage)
                sendBroadcastMessage((BroadcastMessage)message);
            else if (message is CspMessage)
                sendCspMessage((CspMessage)message);
            else
                throw new NotSupportedException(string.Format("{0} message type is not supported by this method", message.GetType()));
        }

        /// <summary>
        /// The comparison is on the exact type, so a subclass of a supported message type is
        /// rejected.
        /// </summary>
        private void checkIfMessageTypeSupported(Type messageType)
        {
            if (messageType != typeof(ChatMessage) && 
                messageType != typeof(BroadcastMessage) &&
                messageType != typeof(CspMessage) &&
                messageType != typeof(FileMessage))
                throw new NotSupportedException(string.Format("{0} message type is not supported by this method", messageType));
        }
        void IMessageProcessor.SubscribeToMessageReceived(Type messageType, EventHandler<MessageEventArgs> handler)
        {
            // The type is checked before the handler is stored, so handlers are never stored under
            // an unsupported key.
            checkIfMessageTypeSupported(messageType);
            _messageReceivedEventHandlers.AddHandler(messageType, handler);
        }
        
        void IMessageProcessor.UnsubscribeFromMessageReceived(Type messageType, EventHandler<MessageEventArgs> handler)
        {
            // No type check here. Removing a handler that was never added does nothing.
            _messageReceivedEventHandlers.RemoveHandler(messageType, handler);
        }

        void IMessageProcessor.SubscribeToMessageRead(Type messageType, EventHandler<MessageEventArgs> handler)
        {
            checkIfMessageTypeSupported(messageType);
            _messageReadEventHandlers.AddHandler(messageType, handler);
        }

        void IMessageProcessor.UnsubscribeFromMessageRead(Type messageType, EventHandler<MessageEventArgs> handler)
        {
            _messageReadEventHandlers.RemoveHandler(messageType, handler);
        }

        Message[] IMessageProcessor.GetUnreadMessages(Type messageType)
        {
            // Each call returns a new array copy. Changing that array does not touch the unread
            // list.
            checkIfMessageTypeSupported(messageType);
            if (messageType == typeof(ChatMessage))
                return _unreadChatMessages.ToArray();
            if (messageType == typeof(BroadcastMessage))
                return _unreadBroadcastMessages.ToArray();
            if (messageType == typeof(CspMessage))
                return _unreadCspMessages.ToArray();
            if (messageType == typeof(FileMessage))
                return _unreadFileMessages.ToArray();
            throw new NotSupportedException(string.Format("{0} message type is not supported", messageType));
        }

        void IMessageProcessor.MakeMessageRead(Message m)
        {
            // GetType is used, so m must not be null. The matching branch removes m from its list
            // and then raises the read event for that type.
            checkIfMessageTypeSupported(m.GetType());
            if (m is ChatMessage)
                makeMessageRead(_unreadChatMessages, (ChatMessage)m);
            else if (m is BroadcastMessage)
                makeMessageRead(_unreadBroadcastMessages, (BroadcastMessage)m);
            else if (m is CspMessage)
                makeMessageRead(_unreadCspMessages, (CspMessage)m);
            else if (m is FileMessage)
                makeMessageRead(_unreadFileMessages, (FileMessage)m);
        }

        private void sendChatMessage(ChatMessage message)
        {
            checkMessage(message);
            // The packet is addressed to the JID resolved from the recipient name and stamped with
            // this client's JID as sender.
            ChatMessagePacket packet = new ChatMessagePacket(_session.GetUserJabberID(message.To), _session.ClientJID);
            packet.ID = message.Id;
            // The full message is sent as XML in the rich-text body, with the plain text
            // alongside. On the receiving side, processP2PMessage falls back to the plain Body
            // when the rich text is missing or cannot be deserialized.
            packet.RichTextBody = MessageUtility.SerializeToXml(message);
            packet.Body = message.Text;
            _session.SendAndForget(packet);
        }

        private void sendBroadcastMessage(BroadcastMessage message)
        {
            if (message == null)
                throw new ArgumentNullException("message");
            // A single packet object is reused for every recipient. Only To changes between sends,
            // so all copies carry the same ID and body.
            var packet = new HeadlineMessagePacket
                             {Body = message.Text, From = _session.ClientJID, ID = message.Id};
            // One packet is sent per recipient. An empty recipient list sends nothing.
            foreach (var contact in message.Recipients)
            {
                packet.To = _session.GetUserJabberID(contact.UserId);
                _session.SendAndForget(packet);
            }
        }

        private void sendCspMessage(CspMessage message)
        {
            if (message == null)
                throw new ArgumentNullException("message");
            // CSP messages go to the interceptor address on the server's XMPP domain, not to a
            // user. This is the same address that getInterceptorJid builds.
            ChatMessagePacket packet = new ChatMessagePacket(new JabberID("interceptor." + _session.ServerInformation.XMPPDomain));
            // This subject is the marker that sessionOnChatPacketReceive checks to route a packet
            // into processCspMessage.
            packet.Subject = "CspMessage";
            CustomBody cb = new CustomBody(message.RequestId, message.Text);
            // The request ID travels with the text inside a serialized CustomBody.
            // processCspMessage deserializes it back into the CspMessage fields.
            packet.Body = MessageUtility.Serialize(cb);
            packet.From = _session.ClientJID;
            packet.ID = message.Id;
            // The thread ID ties this message to its conversation thread on the server.
            packet.Thread = message.ThreadId;
            _session.SendAndForget(packet);
        }

        private void makeMessageRead<T>(List<T> _unreadMessages, T message) where T:Message
        {
            // Remove matches by Equals. The read event is still raised when the message was not in
            // the list.
            _unreadMessages.Remove(message);
            // The key is typeof(T), where T is the type that MakeMessageRead cast to. It matches
            // the key the subscriber registered under.
            EventHandler<MessageEventArgs> h = (EventHandler<MessageEventArgs>)_messageReadEventHandlers[typeof(T)];
            if (h != null)
            {
                h(this, new MessageEventArgs(message));
            }
        }
        #endregion

        #region Delayed message processing
        void IMessageProcessor.AllowProcessAllMessages()
        {
            _session.CheckSession();
            // The delayed messages are requested only when this call changes the permission state.
            // Repeated status events with the same outcome do not trigger duplicate requests.
            if(allowAllMessages())
                askDelayedMessages();
        }

        void IMessageProcessor.AllowProcessOnlyCSPMessages()
        {
            _session.CheckSession();
            // Moving from all messages to CSP only returns false, because CSP was already allowed,
            // so nothing is re-requested. Moving from nothing allowed to CSP only returns true.
            if (allowOnlyCSPMessages())
                askDelayedMessages();
        }

        void IMessageProcessor.DisallowProcessAllMessages()
        {
            // Only clears the flags. New incoming messages are then sent to the interceptor
            // through delayMessage.
            disallowAllMessages();
        }
        #endregion

        #region Session events

        private void sessionConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
        {
            // Any reason other than Login is treated as a loss of connection, and the packet
            // handlers are detached.
            if (e.StatusChangeReason == StatusChangeReason.Login)
                initialize();
            else
                disconnect();
            decideWhichMessagesAllowed();
        }
        private void _session_UserRoleChanged(object sender, EventArgs e)
        {
            decideWhichMessagesAllowed();
        }

        private void _session_UserStatusChanged(object sender, UserStatusChangedEventArgs e)
        {
            decideWhichMessagesAllowed();
        }

        /// <summary>
        /// An invalid session, NotAvailable status or Unknown role blocks everything, Customer
        /// receives only CSP traffic, and every other role receives all traffic. This runs after
        /// initialize or disconnect in the connection handler, so the delayed-message request goes
        /// out only after the packet handlers are attached.
        /// </summary>
        private void decideWhichMessagesAllowed()
        {
            if (!_session.IsSessionValid() || 
                _session.UserStatus == UserStatus.NotAvailable ||
                _session.UserRole == UserRole.Unknown)
                ((IMessageProcessor)this).DisallowProcessAllMessages();
            else if (_session.UserRole == UserRole.Customer)
                ((IMessageProcessor)this).AllowProcessOnlyCSPMessages();
            else
                ((IMessageProcessor)this).AllowProcessAllMessages();
        }

        /// <summary>
        /// Also runs again on every successful reconnect. The handlers are added without removing
        /// any earlier ones first, and the bytestream manager events are unsubscribed before each
        /// subscription so that they are attached only once.
        /// </summary>
        private void initialize()
        {
            if (_session.IsSessionValid())
            {
                _techSupport = _session.GetUserJabberID(TECH_SUPPORT_ADDRESS);
                _session.AddHandler(typeof(ChatMessagePacket), sessionOnChatPacketReceive);
                _session.AddHandler(typeof(HeadlineMessagePacket), sessionOnHeadlinePacketReceive);
                initializeFileTransfer();
                askCachedMessages();
            }
        }

        /// <summary>
        /// Each removal is wrapped on its own so that one failure does not skip the others. The
        /// incoming-request and file-packet handlers added in initializeFileTransfer are removed
        /// here as well.
        /// </summary>
        private void disconnect()
        {
            try
            {
                _session.RemoveHandler(typeof(DirectConnectStreamInitiationRequest), sessionStreamInitiationRequest);
            }
            catch
            { }
            try
            {
                _session.RemoveHandler(typeof(DirectConnectIncomingRequest), sessionIncomingPacketRequest);
            }
            catch
            { }
            try
            {
                _session.RemoveHandler(typeof(FileMessagePacket), sessionOnFileReceive);
            }
            catch
            { }
            try
            {
                _session.RemoveHandler(typeof(ChatMessagePacket), sessionOnChatPacketReceive);
            }
            catch
            {
            }
            try
            {
                _session.RemoveHandler(typeof(HeadlineMessagePacket), sessionOnHeadlinePacketReceive);
            }
            catch
            {
            }
        }
        #endregion

        #region Delayed messages processing
        
        ///<summary>
        /// returns true if allowAllMessages was called for the first time.
        ///</summary>
        private bool allowAllMessages()
        {
            // The method reports whether anything changed. For example, if only CSP was allowed
            // (csp true, non-CSP false), ret is false, the method returns true, and the caller
            // asks for delayed messages. If both flags were already true, it returns false.
            bool ret = _notCSPMessagesAllowed && _cspMessagesAllowed;
            _notCSPMessagesAllowed = true;
            _cspMessagesAllowed = true;
            return !ret;
        }

        private void disallowAllMessages()
        {
            _notCSPMessagesAllowed = false;
            _cspMessagesAllowed = false;
        }

        private bool allowOnlyCSPMessages()
        {
            // Only the CSP flag decides the result. If CSP was already allowed, the call returns
            // false even when it has just turned off non-CSP messages.
            bool ret = _cspMessagesAllowed;
            _notCSPMessagesAllowed = false;
            _cspMessagesAllowed = true;
            return !ret;
        }

        private JabberID getInterceptorJid()
        {
            // Builds the interceptor address on the current server's domain. Each call creates a
            // new JabberID, so a domain change after reconnect is picked up.
            return new JabberID("interceptor." + _session.ServerInformation.XMPPDomain);
        }
        private void askDelayedMessages()
        {
            // The interceptor is expected to resend saved messages. They come back through the
            // normal chat and headline handlers and are then processed under the new flags.
            GetDelayedMessagesRequest request = new GetDelayedMessagesRequest(getInterceptorJid(), _session.ClientJID);
            _session.SendAndForget(request);
        }
        private void askCachedMessages()
        {
            // Asks for messages cached while the client was offline. Note the argument order
            // differs from GetDelayedMessagesRequest: client first, interceptor second.
            GetCachedMessagesRequest request = new GetCachedMessagesRequest(_session.ClientJID, getInterceptorJid());
            _session.SendAndForget(request);
        }
        #endregion

        #region Messages download and proceeding

        private void checkMessage(Message message)
        {
            if (message == null)
                throw new ArgumentNullException("message");
            // An empty recipient would leave GetUserJabberID and FileMessagePacket.To without an
            // address, so it is rejected up front.
            if (String.IsNullOrEmpty(message.To))
                throw new ArgumentException("Message doesn't contain address");
        }

        private void onMessageReceived<T>(MessageEventArgs e) where T: Message
        {
            // No subscribers means the lookup returns null, and the message only sits in the
            // unread list.
            EventHandler<MessageEventArgs> h = (EventHandler<MessageEventArgs>) _messageReceivedEventHandlers[typeof(T)];
            if (h != null)
            {
                h(this, e);
            }
        }

        private void confirmMessageReception(string messageId)
        {
            // Packets without an ID cannot be removed from the cache, so no request is sent for
            // them.
            if (!String.IsNullOrEmpty(messageId))
            {
                RemoveMessageFromCacheRequest cacheRemovalRequest = new RemoveMessageFromCacheRequest(_session.ClientJID, messageId, getInterceptorJid());
                _session.SendAndForget(cacheRemovalRequest);
            }
        }
        /// <summary>
        /// Puts message id into hash to prevent its duplication
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="delay"></param>
        /// <returns>Returns true if message is not in a hash yet</returns>
        private bool registerMessage(string messageId, bool delay)
        {
            bool ret = false;
            // A message without an ID can never be matched as a duplicate, so it is always treated
            // as new.
            if (String.IsNullOrEmpty(messageId))
                ret = true;
            else
            {
                // delay selects which set is checked. The same ID can be registered once as
                // delayed and once more as processed.
                Dictionary<string, object> messagesHash = delay ? _delayedMessages : _processedMessages;
                lock(messagesHash)
                {
                    if(!messagesHash.ContainsKey(messageId))
                    {
                        messagesHash.Add(messageId, null);
                        ret = true;
                    }
                }
            }
            return ret;
        }

        private void sessionOnHeadlinePacketReceive(Packet p)
        {
            HeadlineMessagePacket packet = p as HeadlineMessagePacket;

            // Headlines without any body are ignored.
            if (packet != null && packet.BodiesByCulture.Count > 0)
            {
                processBroadcastMessage(packet);
            }
        }

        private void sessionOnChatPacketReceive(Packet p)
        {
            // The handler can still be called while the session field is unset, and it returns
            // early in that case.
            if (_session == null)
                return;
            ChatMessagePacket cpack = (ChatMessagePacket) p;

            if (cpack == null)
            {
                return;
            }

            // The order of checks matters: an empty body is dropped first, then any subject other
            // than the CSP marker is dropped, and only packets with no subject go the peer-to-peer
            // route.
            if (cpack.BodiesByCulture.Count == 0)
            {
                // system messages, states change etc
                return;
            }
            if (cpack.SubjectsByCulture.Count > 0)
            {
                if (cpack.Subject != "CspMessage")
                {
                    //sometimes technical support sends weird messages with subject
                    return;
                }
                    processCspMessage(cpack);
                    return;
            }
            processP2PMessage(cpack);
        }

        private void processCspMessage(ChatMessagePacket packet)
        {
            // The cache removal is confirmed before the permission check. This happens both when
            // the message is processed now and when it is delayed, so the interceptor's delayed
            // store becomes its only remaining copy.
            confirmMessageReception(packet.ID);
            if (_cspMessagesAllowed)
            {
                // A repeated delivery of the same ID is dropped. For example, the first arrival of
                // ID "a" adds it to _processedMessages and delivers it, and a second arrival
                // returns false and is ignored.
                if (registerMessage(packet.ID, false))
                {

                    CustomBody customBody = MessageUtility.Deserialize(packet.Body) as CustomBody;
                    // The To and From user names become the message's addresses. The request ID
                    // comes from the deserialized CustomBody, not from the packet.
                    CspMessage message = new CspMessage(packet.To.UserName, packet.From.UserName, customBody.Body,
                                                        packet.ID, customBody.Id);
                    _unreadCspMessages.Add(message);
                    onMessageReceived<CspMessage>(new MessageEventArgs(message));
                }
            }
            else
            {
                // The packet is delayed only the first time its ID is seen while CSP is blocked. A
                // later resend while still blocked is not saved again.
                if (registerMessage(packet.ID, true))
                {
                    delayMessage(packet);
                }
            }
        }

        private void processP2PMessage(ChatMessagePacket packet)
        {
            confirmMessageReception(packet.ID);
            if (_notCSPMessagesAllowed)
            {
                if (registerMessage(packet.ID, false))
                {
                    ChatMessage message = null;
                    // The rich-text body is used only when it is present and deserializes to a
                    // ChatMessage. Otherwise a ChatMessage is built from the plain Body with an
                    // empty recipient and the packet ID.
                    if (packet.RichTextByCulture.Count != 0 &&
                        MessageUtility.CanBeDeserializedFromXml<ChatMessage>(packet.RichTextBody))
                    {
                        message = MessageUtility.DeserializeFromXml<ChatMessage>(packet.RichTextBody);
                    }
                    else
                    {
                        message = new ChatMessage(string.Empty, packet.From.UserName, packet.Body, packet.ID);
                    }
                    _unreadChatMessages.Add(message);
                    onMessageReceived<ChatMessage>(new MessageEventArgs(message));
                }
            }
            else
            {
                if (registerMessage(packet.ID, true))
                {
                    delayMessage(packet);
                }
            }
        }

        private void processBroadcastMessage(HeadlineMessagePacket packet)
        {
            confirmMessageReception(packet.ID);
            // Broadcasts share the non-CSP flag with chat, so a Customer-only session delays them.
            if (_notCSPMessagesAllowed)
            {
                if (registerMessage(packet.ID, false))
                {
                    // The recipient is left empty, as in the plain-text chat fallback.
                    BroadcastMessage message = new BroadcastMessage(string.Empty, packet.From.UserName, packet.Body,
                                                                    packet.ID);
                    _unreadBroadcastMessages.Add(message);
                    onMessageReceived<BroadcastMessage>(new MessageEventArgs(message));
                }
            }
            else
            {
                if (registerMessage(packet.ID, true))
                {
                    delayMessage(packet);
                }
            }
        }

        private void delayMessage(Packet p)
        {
            // The whole original packet is wrapped, so the interceptor can later resend it
            // unchanged through the same receive handlers.
            SaveDelayedMessageRequest request = new SaveDelayedMessageRequest(getInterceptorJid(), p);
            _session.SendAndForget(request);
        }

        // ReSharper disable UnusedMember.Local
        private static void safeInvokeErrorHandler(object source, Exception ex)
        // ReSharper restore UnusedMember.Local
        {
            // Reports the exception to the shared ExceptionProcessor with an empty description.
            ExceptionProcessor.Instance.ReportException(ex, string.Empty);
        }
        #endregion
        #region File sending

        void IMessageProcessor.SendFile(FileMessage message, FileSending callback)
        {
            _session.CheckSession();
            // These checks run outside the try block, so their exceptions go straight to the
            // caller. The callback is never invoked for them.
            checkMessage(message);
            if(message.File == null)
                throw new ArgumentNullException("message");
            if(!message.File.Exists)
                throw new FileNotFoundException("File not found", message.File.FullName);
            if(callback == null)
                throw new ArgumentNullException("callback");
            // Only one outgoing file stream per peer is allowed. The peer ID is looked up in
            // _sendFileSessions, which onByteStreamBeforePacketSend fills.
            if (((IMessageProcessor)this).DoesSendFileStreamExist(message.To))
                throw new InvalidOperationException("Send file stream currently exists");
            try
            {
                FileMessagePacket packet = new FileMessagePacket();
                packet.To = _session.GetUserJabberID(message.To);
                packet.From = _session.ClientJID;
                packet.Thread = message.ThreadId;
                packet.Subject = message.File.Name;
                // The whole file is read into the packet here, before any stream is opened.
                packet.ReadFromFile(message.File.FullName);
                // A fresh GUID is used so that the callback can be found again in BeforePacketSend
                // by packet ID. The callback is registered before StreamPacketAsync is called, so
                // it is already present when that event fires.
                packet.ID = Guid.NewGuid().ToString();
                _callbackByPacketId.Add(packet.ID, callback);
                _session.StreamPacketAsync(packet);
            }
            catch (Exception ex)
            {
                // Failures from building, reading or starting the send are reported as 0 percent
                // ErrorOccured and logged, not rethrown.
                callback(this, new FileSendingStateEventArgs(0, FileSendingState.ErrorOccured));
                Log.Error(ex, "Failure sending file to {0}", message.To);
            }
        }

        bool IMessageProcessor.DoesSendFileStreamExist(string peerId)
        {
            // An entry exists from the moment the bytestream manager assigns a stream until the
            // after-send event or a cancel removes it.
            return _sendFileSessions.ContainsKey(peerId);
        }

        void IMessageProcessor.CancelSendFileStream(string peerId)
        {
            string streamId;
            // An unknown peer is a no-op.
            if (_sendFileSessions.TryGetValue(peerId, out streamId))
            {
                try
                {
                    DirectConnectBytestreamManager.Instance.CancelCurrentSendPacketStream(streamId);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failure cancel send packet stream to {0}", peerId);
                }
                // The session entry is removed even if the manager's cancel threw, so the peer can
                // start a new send afterwards.
                _sendFileSessions.Remove(peerId);
            }
        }

        /// <summary>
        /// Callbacks are told about the error only when the reason is NetworkProblems (the connection was lost); for any other reason
        /// pending senders are dropped without being notified. All three maps are cleared in every
        /// case.
        /// </summary>
        void IMessageProcessor.CancelAllSendFileStreams(StatusChangeReason reason)
        {
            if (reason == StatusChangeReason.NetworkProblems)
            {
                // A callback appears in at most one of these two maps: in the packet map before
                // its stream starts and in the stream map after. Each pending sender is therefore
                // notified once.
                foreach (FileSending item in _callbackByPacketId.Values)
                {
                    try
                    {
                        item(this, new FileSendingStateEventArgs(0, FileSendingState.ErrorOccured));
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Failure to invoke send packet callback functionality.");
                    }
                }

                foreach (FileSending item in _callbackByStreamId.Values)
                {
                    try
                    {
                        item(this, new FileSendingStateEventArgs(0, FileSendingState.ErrorOccured));
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Failure to invoke send packet callback functionality.");
                    }
                }
            }

            // Streams are cancelled in every case. A failure on one stream is logged, and the loop
            // goes on to the others.
            foreach (KeyValuePair<string, string> item in _sendFileSessions)
            {
                try
                {
                    DirectConnectBytestreamManager.Instance.CancelCurrentSendPacketStream(item.Value);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failure cancel send packet stream to {0}", item.Key);
                }
            }
            _sendFileSessions.Clear();
            _callbackByPacketId.Clear();
            _callbackByStreamId.Clear();
        }
        #endregion

        #region File receiving

        void initializeFileTransfer()
        {
            // These three handlers are the ones that disconnect removes. Stream initiation,
            // incoming stream preparation and the completed file packet each arrive as separate
            // packet types.
            _session.AddHandler(typeof(DirectConnectStreamInitiationRequest),
                                sessionStreamInitiationRequest);
            _session.AddHandler(typeof(DirectConnectIncomingRequest),
                                sessionIncomingPacketRequest);
            _session.AddHandler(typeof(FileMessagePacket), sessionOnFileReceive);
            // The bytestream manager is one shared instance, so its events fire for every stream.
            // The handlers below filter by their own maps.
            DirectConnectBytestreamManager.Instance.Data -= onByteStreamData;
            DirectConnectBytestreamManager.Instance.AfterPacketSend -= onByteStreamAfterPacketSend;
            DirectConnectBytestreamManager.Instance.BeforePacketSend -= onByteStreamBeforePacketSend;
            DirectConnectBytestreamManager.Instance.Data += onByteStreamData;
            DirectConnectBytestreamManager.Instance.AfterPacketSend += onByteStreamAfterPacketSend;
            DirectConnectBytestreamManager.Instance.BeforePacketSend += onByteStreamBeforePacketSend;
        }

        private void onByteStreamBeforePacketSend(object sender, BytestreamPacketEventArgs e)
        {
            try
            {
                // Only file packets are expected on these streams. Any other type is thrown, then
                // caught just below and logged, so the event source never sees the exception.
                if (e.Packet is FileMessagePacket)
                {
                    FileSending callback;
                    // A packet ID with no callback means the packet was not started by SendFile
                    // here, and nothing is recorded for it.
                    if (_callbackByPacketId.TryGetValue(e.Packet.ID, out callback))
                    {
                        // The callback moves from the packet-ID map to the stream-ID map, and the
                        // peer is recorded as busy. From here on, progress and completion are
                        // matched by stream ID.
                        _callbackByStreamId[e.Stream.StreamID] = callback;
                        _callbackByPacketId.Remove(e.Packet.ID);
                        _sendFileSessions[e.Packet.To.UserName] = e.Stream.StreamID;
                    }
                }
                else
                    throw new ApplicationException(string.Format("Unexpected ByteStream packet type: {0}",
                                                                 e.Packet.GetType()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failure sending file to {0}", e.Receiver);
            }
        }

        private void onByteStreamAfterPacketSend(object sender, BytestreamPacketEventArgs e)
        {
            try
            {
                FileSending callback;
                if (_callbackByStreamId.TryGetValue(e.Stream.StreamID, out callback))
                {
                    // A status other than Successful or Failed invokes no callback, but the
                    // callback is still removed.
                    if (e.PacketStatus == BytestreamPacketStatus.Successful)
                        callback(this, new FileSendingStateEventArgs(100, FileSendingState.Completed));
                    else if (e.PacketStatus == BytestreamPacketStatus.Failed)
                        callback(this, new FileSendingStateEventArgs(0, FileSendingState.ErrorOccured));
                    _callbackByStreamId.Remove(e.Stream.StreamID);
                }
                // The peer's session entry is cleared whether or not a callback was found, so a
                // new send to that peer becomes possible.
                _sendFileSessions.Remove(e.Packet.To.UserName);
            }
            catch (KeyNotFoundException ex)
            {
                Log.Warn(ex, "Callback not found for stream id specified.");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error");
            }
        }

        private void onByteStreamData(object sender, PercentCompleteDataEventArgs e)
        {
            FileSending callback;
            // Progress is forwarded only for events with the MessageReceived direction whose
            // stream is in the stream-ID map, so streams not started by SendFile are not reported.
            if (e.Direction == BytestreamDataDirection.MessageReceived &&
                _callbackByStreamId.TryGetValue(e.Stream.StreamID, out callback))
            {
                callback(this, new FileSendingStateEventArgs(e.PercentComplete, FileSendingState.SendingData));
            }
        }
        
        private string getDownloadPath()
        {
            // Builds the Personal-folder path with a literal backslash and creates the folder if
            // it is missing.
            string downloadPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                                  @"\" + DOWNLOAD_FOLDER;
            if (!Directory.Exists(downloadPath))
            {
                Directory.CreateDirectory(downloadPath);
            }
            return downloadPath;
        }
        private void ensureDirectoryExists(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
        private string getNewFileName(string fileName)
        {
            string directoryPath = _persistentDownloadFolder;
            // Any directory part in the given name is stripped, so the result always lies directly
            // in the persistent download folder.
            fileName = Path.GetFileName(fileName);

            string uniqueFileName;

            lock (_fileNameLock)
            {
                uniqueFileName = Path.Combine(directoryPath, fileName);
                // For example, if "report.txt" exists, the loop tries "report_001.txt", then
                // "report_002.txt", and so on until a name is free. The "000" format pads to three
                // digits, and counts of 1000 or more simply grow longer.
                if (File.Exists(uniqueFileName))
                {
                    string sourceFilenameWithNoExtension =
                        Path.GetFileNameWithoutExtension(fileName);
                    string extension = Path.GetExtension(fileName);
                    int duplicatesCount = 1;
                    do
                    {
                        string uniquePostfix = string.Format("_{0}", duplicatesCount.ToString("000"));
                        uniqueFileName = Path.Combine(directoryPath,
                                                      string.Format("{0}{1}{2}",
                                                                    sourceFilenameWithNoExtension, uniquePostfix,
                                                                    extension));
                        ++duplicatesCount;
                    } while (File.Exists(uniqueFileName));
                }

                // The folder is created inside the lock, after the name is chosen. File.Exists
                // returns false for a missing folder, so the first pick there uses the plain name.
                ensureDirectoryExists(directoryPath);
            }

            return uniqueFileName;
        }

        private void sessionOnFileReceive(Packet p)
        {
            try
            {
                FileMessagePacket packet = p as FileMessagePacket;
                if (packet != null)
                {
                    // getNewFileName returns a full path, and that path is used both for saving
                    // and for building the message.
                    string fileName = getNewFileName(packet.Subject);
                    string filePath = Path.Combine(getDownloadPath(), fileName);
                    // Uri turns the absolute local path into a file URI, which the FileMessage
                    // carries as its download location.
                    string fileDownloadPath = new Uri(fileName).AbsoluteUri;
                    packet.SaveToFile(fileName);
                    // The FileInfo points at the file just written. The To and From user names are
                    // taken from the packet.
                    FileMessage message = new FileMessage(packet.To.UserName, packet.From.UserName, new FileInfo(fileName),fileDownloadPath);
                    message.ThreadId = packet.Thread;
                    _unreadFileMessages.Add(message);
                    onMessageReceived<FileMessage>(new MessageEventArgs(message));
                }
            }
            catch (Exception ex)
            {
                // Any failure while naming, saving or raising the event is logged. No message is
                // added for that packet.
                Log.Error(ex, "Error on file receive");
            }
        }

        private void sessionStreamInitiationRequest(Packet p)
        {
            DirectConnectStreamInitiationRequest request = p as DirectConnectStreamInitiationRequest;
            // Hands the stream initiation request to the session so that it can accept the
            // incoming bytestream.
            if (request != null)
                _session.ReceiveBytestream(request);
        }

        private void sessionIncomingPacketRequest(Packet p)
        {
            DirectConnectIncomingRequest request = p as DirectConnectIncomingRequest;
            // Lets the shared bytestream manager get ready for the data of an incoming
            // direct-connect transfer.
            if (request != null)
                DirectConnectBytestreamManager.Instance.PrepareToReceive(request);
        }
        #endregion
    }
}
