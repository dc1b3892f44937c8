/*
 * Tests the broadcast message processor without a server, by running it against a recording
 * session. SetUp builds the processor and provider, collects every message the provider raises,
 * connects the session and then clears the packets sent on connect. After that, each test pushes
 * chat packets through the session's handlers and checks two things: the packets the processor
 * sends back and the messages that arrive in the list. The last group turns cache request packets
 * into XML and reads them back.
 */
namespace Messaging.Tests.MessageCenter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    using Coversant.SoapBox.Base;
    using Coversant.SoapBox.Core.Message;
    using Coversant.SoapBox.Core.Presence;

    using NUnit.Framework;

    using QUAREVIA.IM.Domain.Data.Protocol;
    using QUAREVIA.Messaging.Service.BroadcastMessageProvider;
    using QUAREVIA.Messaging.Service.BroadcastMessageProvider.Contract;
    using QUAREVIA.Messaging.Service.ClientContract;
    using QUAREVIA.Messaging.Service.ClientContract.Events;

    using BroadcastMessageProcessor = QUAREVIA.Messaging.Service.BroadcastMessageProvider.MessageProcessor;

    /// <summary>
    /// The message center's broadcast notices (069) over the messenger's session, without a server:
    /// what the processor asks for when the session connects, how a broadcast chat packet becomes a
    /// message-center message, and the cache packets (042) as XML.
    /// </summary>
    [TestFixture]
    public class BroadcastMessageTests
    {
        /// <summary>
        /// Every request the processor sends in these tests is expected to be addressed to this
        /// JID: unread and cached requests, cache removals and read-status updates.
        /// </summary>
        private const string INTERCEPTOR = "interceptor.localhost";

        private FakeUserSession _session;
        private BroadcastMessageProcessor _processor;
        private List<IMessageCenterMessage> _arrived;

        /// <summary>
        /// SetUp reads Provider right after constructing the provider, so it relies on that
        /// constructor registering itself through AddProvider; a second registration would replace
        /// the first.
        /// </summary>
        private sealed class Center : IMessageCenter
        {
            public IMessageProvider Provider;

            public void AddProvider(IMessageProvider provider)
            {
                Provider = provider;
            }
        }

        [SetUp]
        public void SetUp()
        {
            _session = new FakeUserSession();
            _processor = new BroadcastMessageProcessor(_session);
            var center = new Center();
            // The provider is not kept in a field; it is reached through center.Provider.
            new BroadcastMessageProvider(center, _processor);
            _arrived = new List<IMessageCenterMessage>();
            center.Provider.MessageArrived += (sender, e) => _arrived.Add(e.Message);
            // Connecting raises ConnectionStatusChanged, which makes the processor send its
            // startup requests (three, per the first test); clearing them lets each test use
            // Sent.Single() on the packets its own input causes.
            _session.Connect();
            _session.Sent.Clear();
        }

        /// <summary>
        /// The subject marks the chat packet as a broadcast, since packets with another subject or
        /// none are ignored. The packet ID becomes both the arrived message's Id and the MessageId
        /// of the removal request.
        /// </summary>
        private static ChatMessagePacket broadcastPacket(string id, RomBroadcastMessageBody body)
        {
            var packet = new ChatMessagePacket(new JabberID("alice@localhost"), new JabberID("interceptor@localhost"));
            packet.ID = id;
            packet.Subject = "RomBroadcastMessage";
            packet.Body = MessageUtility.Serialize(body);
            return packet;
        }

        #region Session rules

        [Test]
        public void ConnectedSessionAsksTheInterceptorForUnreadAndCachedBroadcasts()
        {
            // Uses its own session because the fixture's session is already connected and its sent
            // list cleared.
            var session = new FakeUserSession();
            new BroadcastMessageProcessor(session);

            session.Connect();

            Assert.IsTrue(session.Handlers.ContainsKey(typeof(ChatMessagePacket)), "broadcasts come as chat packets");
            // The order is fixed: AvailableRequest first, then the unread request, then the
            // cached-messages request.
            Assert.IsInstanceOf<AvailableRequest>(session.Sent[0]);
            Assert.IsInstanceOf<RomBroadcastMessageRequestForNotRead>(session.Sent[1]);
            Assert.AreEqual(INTERCEPTOR, session.Sent[1].To.FullJabberID);
            var cached = (GetCachedMessagesRequest)session.Sent[2];
            Assert.AreEqual(INTERCEPTOR, cached.To.FullJabberID);
            Assert.AreEqual(session.ClientJID.FullJabberID, cached.From.FullJabberID);
        }

        [Test]
        public void BroadcastIsConfirmedToTheCacheAndArrivesAsASystemMessage()
        {
            var id = Guid.NewGuid();
            var linked = Guid.NewGuid();
            var expiry = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // The arguments are subject, body, received time, expiry, linked id, priority as an
            // int, and a last integer this test does not check.
            _session.Receive(broadcastPacket(id.ToString(), new RomBroadcastMessageBody("Maintenance", "Servers restart at 22:00.", DateTime.UtcNow, expiry, linked, (int)MessagePriority.Urgent, 3)));

            // Single() checks that the broadcast caused exactly one outgoing packet, the cache
            // removal, and nothing else.
            var removal = (RemoveMessageFromCacheRequest)_session.Sent.Single();
            Assert.AreEqual(id.ToString(), removal.MessageId);
            Assert.AreEqual(INTERCEPTOR, removal.To.FullJabberID);

            IMessageCenterMessage message = _arrived.Single();
            Assert.AreEqual(id, message.Id);
            Assert.AreEqual(linked, message.LinkedId);
            Assert.AreEqual("Maintenance", message.Subject);
            Assert.AreEqual("Servers restart at 22:00.", message.Body);
            Assert.AreEqual(MessagePriority.Urgent, message.Priority);
            Assert.AreEqual(expiry, message.ExpireAt);
            Assert.AreEqual("System Messages", message.Category);
            Assert.IsTrue(BroadcastMessageProvider.IsQUAREVIAMessage(message));
        }

        [Test]
        public void BroadcastWithoutExpiryNeverExpires()
        {
            // DateTime.MaxValue as the expiry is turned into a null ExpireAt on the arrived
            // message.
            _session.Receive(broadcastPacket(Guid.NewGuid().ToString(), new RomBroadcastMessageBody("s", "b", DateTime.UtcNow, DateTime.MaxValue, Guid.Empty, (int)MessagePriority.Low, 0)));

            Assert.IsNull(_arrived.Single().ExpireAt);
        }

        [Test]
        public void RepeatedBroadcastIsConfirmedAgainButArrivesOnce()
        {
            string id = Guid.NewGuid().ToString();
            var body = new RomBroadcastMessageBody("s", "b", DateTime.UtcNow, DateTime.MaxValue, Guid.Empty, (int)MessagePriority.Normal, 0);

            _session.Receive(broadcastPacket(id, body));
            _session.Receive(broadcastPacket(id, body));

            // Each copy is confirmed to the cache, but the duplicate id is filtered out before
            // MessageArrived is raised a second time.
            Assert.AreEqual(2, _session.Sent.OfType<RemoveMessageFromCacheRequest>().Count());
            Assert.AreEqual(1, _arrived.Count);
        }

        [Test]
        public void ChatPacketOfAnotherSubjectOrWithoutSubjectIsNoBroadcast()
        {
            var other = new ChatMessagePacket(new JabberID("alice@localhost"), new JabberID("bob@localhost")) { Subject = "Hello", Body = "hi" };
            var plain = new ChatMessagePacket(new JabberID("alice@localhost"), new JabberID("bob@localhost")) { Body = "hi" };

            _session.Receive(other);
            _session.Receive(plain);

            // No removal and no arrival: packets without the broadcast subject are dropped before
            // either step.
            Assert.IsEmpty(_session.Sent);
            Assert.IsEmpty(_arrived);
        }

        [Test]
        public void ReadingABroadcastTellsTheInterceptor()
        {
            var id = Guid.NewGuid();
            // The priority is passed as the raw int 1 rather than through the enum.
            _session.Receive(broadcastPacket(id.ToString(), new RomBroadcastMessageBody("s", "b", DateTime.UtcNow, DateTime.MaxValue, Guid.Empty, 1, 0)));
            // Drops the cache removal so that only the read-status update remains.
            _session.Sent.Clear();

            // Setting IsRead on the arrived message is what sends the update to the interceptor.
            _arrived.Single().IsRead = true;

            var update = (RomBroadcastMessageReadStatusUpdate)_session.Sent.Single();
            Assert.AreEqual(id, update.BroadcastMessageId);
            Assert.IsTrue(update.ReadStatus);
            Assert.AreEqual(INTERCEPTOR, update.To.FullJabberID);
        }

        #endregion

        #region Cache packets as XML

        /// <summary>
        /// Parses GetXML() so tests can read attributes and hand the document to SetProperties.
        /// </summary>
        private static XmlDocument xmlOf(Packet packet)
        {
            var document = new XmlDocument();
            document.LoadXml(packet.GetXML());
            return document;
        }

        [Test]
        public void CacheRemovalCarriesTheMessageIdThroughItsXml()
        {
            var sent = new RemoveMessageFromCacheRequest(new JabberID("alice@localhost/r"), "msg-7", new JabberID(INTERCEPTOR));

            XmlDocument xml = xmlOf(sent);
            // A fresh instance filled from the XML shows which fields survive the round trip.
            var read = new RemoveMessageFromCacheRequest();
            read.SetProperties(xml);

            Assert.AreEqual("set", xml.DocumentElement.GetAttribute("type"));
            Assert.AreEqual("msg-7", read.MessageId);
            Assert.AreEqual(INTERCEPTOR, read.To.FullJabberID);
            Assert.AreEqual("alice@localhost/r", read.From.FullJabberID);
        }

        [Test]
        public void CachedMessagesRequestIsAGetInItsOwnNamespace()
        {
            XmlDocument xml = xmlOf(new GetCachedMessagesRequest(new JabberID("alice@localhost/r"), new JabberID(INTERCEPTOR)));

            Assert.AreEqual("get", xml.DocumentElement.GetAttribute("type"));
            // The query element's namespace is the packet type's full name string.
            Assert.AreEqual(typeof(GetCachedMessagesRequest).ToString(), xml.DocumentElement.FirstChild.NamespaceURI);
        }

        [Test]
        public void CacheRemovalWithoutMessageIdReadsAsNull()
        {
            var read = new RemoveMessageFromCacheRequest();
            // Reading XML that has no message id, here a cached-messages request, leaves MessageId
            // null instead of throwing.
            read.SetProperties(xmlOf(new GetCachedMessagesRequest(new JabberID("a@b"), new JabberID(INTERCEPTOR))));

            Assert.IsNull(read.MessageId);
        }

        #endregion
    }
}
