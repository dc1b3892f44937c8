/*
 * Receives broadcast messages over the user session and passes them to subscribers. Each time the
 * session connects, it registers a chat-packet handler and sends presence, unread-message and
 * cached-message requests to the interceptor service. Chat packets whose subject is
 * RomBroadcastMessage are acknowledged for cache removal, filtered by packet ID so repeats are
 * dropped, deserialized and raised to handlers added through SubscribeToBroadcastMessageReceived.
 * Read-status changes go back to the same interceptor address.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Domain.Data.Protocol;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ClientContract.Events;
using QUAREVIA.Messaging.Service.BroadcastMessageProvider.Contract;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core.Message;
using Coversant.SoapBox.Core.Presence;
using QUAREVIA.Framework.Core.Utility;
using IMessageProcessor = QUAREVIA.Messaging.Service.BroadcastMessageProvider.Contract.IMessageProcessor;

namespace QUAREVIA.Messaging.Service.BroadcastMessageProvider
{
    /// <summary>
    /// represents message processor for RomBroadcastMessage(broadcast message) messages
    /// </summary>
    public sealed class MessageProcessor : IMessageProcessor
    {
        /// <summary>
        /// Host prefix of the interceptor service; joined with the server's XMPP domain to form its
        /// address.
        /// </summary>
        private const string INTERCEPTOR = "interceptor";

        //the session instance
        private readonly IUserSession _session;
        /// <summary>
        /// Holds subscriber delegates keyed by message type; handlers added under the same key are
        /// combined and invoked together.
        /// </summary>
        private readonly EventHandlerList _messageReceivedEventHandlers = new EventHandlerList();
        /// <summary>
        /// Used as a set of already-processed packet IDs, with every value null; all access goes
        /// through a lock in registerMessage.
        /// </summary>
        private readonly Dictionary<string, object> _processedMessages = new Dictionary<string, object>();

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="session">the user session</param>
        public MessageProcessor(IUserSession session)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(session, "session");
            _session = session;
            // The packet subscription and requests are made in the connection handler, so they
            // repeat on every connect rather than once here.
            _session.ConnectionStatusChanged += _session_ConnectionStatusChanged;
        }

        //check if the session has not been disposed and connected.
        private void checkSession()
        {
            if ((_session == null) || (!_session.IsConnected))
            {
                throw new InvalidOperationException("The session is not in a working state.");
            }
        }

        //if the session has been connected subscribes handler
        private void _session_ConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
        {
            // Disconnect notifications are ignored; only a change to connected triggers setup.
            if (e.IsConnected)
            {
                checkSession();
                //subscription for BroadcastMessage messages
                _session.AddHandler(typeof(ChatMessagePacket), sessionOnChatPacketReceive);

                // The packet handler is registered before these requests are sent, so responses
                // that arrive afterwards are already routed to sessionOnChatPacketReceive.
                _session.SendAndForget(new AvailableRequest());
                //ask for RomBroadcastMessage messages
                _session.SendAndForget(new RomBroadcastMessageRequestForNotRead(getInterceptorJid()));
                //ask for cached messages
                _session.SendAndForget(new GetCachedMessagesRequest(_session.ClientJID, getInterceptorJid()));
            }
        }

        //Gets the interceptor jid
        private JabberID getInterceptorJid()
        {
            // For example, an XMPP domain "d" gives the address "interceptor.d".
            return new JabberID(INTERCEPTOR + "." + _session.ServerInformation.XMPPDomain);
        }

        //Handles chat packets carrying RomBroadcastMessage messages
        private void sessionOnChatPacketReceive(Packet p)
        {
            if (_session == null) return;

            ChatMessagePacket packet = p as ChatMessagePacket;
            if (packet == null) return;

            // Only chat packets that have at least one subject and whose subject equals
            // RomBroadcastMessage are treated as broadcasts; other chat packets are ignored.
            if (packet.SubjectsByCulture.Count > 0 && packet.Subject == "RomBroadcastMessage")
            {
                processRomBroadcastMessage(packet);
            }
        }

        //sends the RemoveMessageFromCacheRequest packet
        private void confirmMessageReception(string messageId)
        {
            // A null or empty ID is skipped, since there is nothing for the cache to remove.
            if (!string.IsNullOrEmpty(messageId))
            {
                var packet = new RemoveMessageFromCacheRequest(_session.ClientJID, messageId, getInterceptorJid());
                _session.SendAndForget(packet);
            }
        }

        //registers message with the unique ID
        private bool registerMessage(string messageId)
        {
            bool retVal = false;
            // Messages without an ID cannot be matched against earlier ones, so they are always
            // accepted; two packets with empty IDs both return true.
            if (string.IsNullOrEmpty(messageId))
            {
                retVal = true;
            }
            else
            {
                lock (_processedMessages)
                {
                    // The first sighting records the ID and returns true; a repeated ID returns
                    // false, so that message is raised only once.
                    if (!_processedMessages.ContainsKey(messageId))
                    {
                        _processedMessages.Add(messageId, null);
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        //parse RomBroadcastMessage message
        private void processRomBroadcastMessage(MessagePacket packet)
        {
            // Cache removal is requested before the repeat check, so repeated packets are
            // acknowledged as well.
            confirmMessageReception(packet.ID);

            if (registerMessage(packet.ID))
            {
                // The explicit cast throws if the body deserializes to a different type.
                var body = (RomBroadcastMessageBody)MessageUtility.Deserialize(packet.Body);
                RomBroadcastMessage message = new RomBroadcastMessage(packet.To.UserName, packet.From.UserName, body.Subject, body.MessageText,
                                         packet.ID, body.MessageDate, body.ExpirationTime, body.LinkedMessageId, 
                                         body.PriorityId, body.CategoryId);
               onMessageReceived<RomBroadcastMessage>(new BroadcastMessageReceivedEventArgs(message));
            }
        }

        //raises the MessageReceived event
        private void onMessageReceived<T>(BroadcastMessageReceivedEventArgs e) where T : Message
        {
            // The typeof(T) key must match the typeof(RomBroadcastMessage) key used when
            // subscribing; with no subscribers the lookup yields null and nothing is raised.
            EventHandler<BroadcastMessageReceivedEventArgs> eh = (EventHandler<BroadcastMessageReceivedEventArgs>)_messageReceivedEventHandlers[typeof(T)];
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Subscribes to the RomBroadcastMessage event
        /// </summary>
        /// <param name="handler">the handler</param>
        public void SubscribeToBroadcastMessageReceived(EventHandler<BroadcastMessageReceivedEventArgs> handler)
        {
            _messageReceivedEventHandlers.AddHandler(typeof(RomBroadcastMessage), handler);
        }

        /// <summary>
        /// Sends message read status
        /// </summary>
        /// <param name="messageKey">the unique message identifier</param>
        /// <param name="isRead">message read status</param>
        public void SetMessageReadStatus(System.Guid messageKey, bool isRead)
        {
            // Targets the same interceptor as getInterceptorJid, built here as a plain string; the
            // update is sent without waiting for a reply.
            _session.SendAndForget(new RomBroadcastMessageReadStatusUpdate(INTERCEPTOR + "." + _session.ServerInformation.XMPPDomain, messageKey, isRead));
        }
    }
}
