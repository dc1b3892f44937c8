/*
 * Round-trips the messenger's packets through a real XMPP session against a loopback peer that the
 * test drives. SetUp logs a fresh session in for each test, and TearDown disposes it. In the
 * request tests, Send returns the answering packet, so it runs on a task. Meanwhile the test
 * thread acts as the server: it reads the stanza, rebuilds the command with SetProperties, builds
 * the response from that command and writes it back. Push tests register a handler per packet type
 * and wait on a BlockingCollection. The last tests check ClientRequest rules and serialization
 * helpers without the network.
 */
namespace Messaging.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading.Tasks;

    using Coversant.SoapBox.Base;
    using Coversant.SoapBox.Core;

    using NUnit.Framework;

    using QUAREVIA.IM.Domain.Data;
    using QUAREVIA.IM.Domain.Data.Protocol;

    /// <summary>
    /// The messenger's packets (part 075) as the messenger uses them: written to XML by one end of an
    /// XMPP session and read back at the other end into the packet type registered for their payload.
    /// </summary>
    [TestFixture]
    public class PacketTests
    {
        /// <summary>
        /// Address the commands are sent to; the peer reads the next iq stanza whatever its
        /// address.
        /// </summary>
        private const string INTERCEPTOR = "interceptor@localhost";
        /// <summary>
        /// Bounds every wait, so a lost or unmatched answer fails the test instead of hanging it.
        /// </summary>
        private const int TIMEOUT_MS = 10000;

        private XmppPeer _peer;
        private Session _session;

        [SetUp]
        public void SetUp()
        {
            _peer = new XmppPeer();
            // Login returns only after the peer's side of the handshake is done and the packet
            // types are registered, so tests can send and add handlers at once.
            _session = _peer.Login();
        }

        [TearDown]
        public void TearDown()
        {
            // The session goes first, then the peer, whose Dispose closes the connection and stops
            // the listener.
            _session.Dispose();
            _peer.Dispose();
        }

        [Test]
        public void RequestListAskedByTheMessengerArrivesWithTheRequestsTheInterceptorSent()
        {
            // Send returns the answer, so on the test thread it would block the very thread that
            // must play the server.
            Task<Packet> asking = Task.Run(() => _session.Send(new GetRequestsListCommand(INTERCEPTOR, RequestState.Active.ToString(), string.Empty)));

            var command = new GetRequestsListCommand();
            // Rebuilt from XML as the receiving end does; the filter travels as the enum's name
            // string, so Active arrives as "Active".
            command.SetProperties(_peer.ReadStanza());
            Assert.AreEqual("Active", command.Filter);

            // Built from the command so the session can match the answer to its pending Send.
            var response = new GetRequestsListResponse(command);
            var request = new ClientRequest(new User { UserId = "bob", Role = UserRole.Customer }) { Text = "My order is stuck", RequestNumber = 7, CsrNumber = "csr-2" };
            request.State = RequestState.Active;
            response.List.Add(request);
            _peer.Write(response);

            Assert.IsTrue(asking.Wait(TIMEOUT_MS), "The answer was not matched to the command.");
            List<ClientRequest> list = ((GetRequestsListResponse)asking.Result).List;
            Assert.AreEqual(1, list.Count);
            ClientRequest received = list[0];
            // The field checks that follow confirm that each property crossed the wire, whatever
            // this equality compares.
            Assert.AreEqual(request, received);
            Assert.AreEqual("My order is stuck", received.Text);
            Assert.AreEqual(RequestState.Active, received.State);
            Assert.AreEqual(7, received.RequestNumber);
            Assert.AreEqual("csr-2", received.CsrNumber);
            Assert.AreEqual("bob", received.Client.UserId);
            Assert.AreEqual(UserRole.Customer, received.Client.Role);
        }

        [Test]
        public void HistoryKeepsTheTypeOfEachMessage()
        {
            Task<Packet> asking = Task.Run(() => _session.Send(new GetHistoryCommand(INTERCEPTOR, "request-1")));

            var command = new GetHistoryCommand();
            command.SetProperties(_peer.ReadStanza());
            Assert.AreEqual("request-1", command.Id);

            var response = new GetHistoryResponse(command);
            var expiration = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // The null argument is the linked message id, and the last argument, 5, is the
            // category id checked below.
            response.History.Add(new RomBroadcastMessage("alice", "desk", "Outage", "Exchange closed", expiration, null, 2, 5));
            response.History.Add(new ClientRequest(new User { UserId = "alice", Role = UserRole.Guest }) { Text = "Why?" });
            _peer.Write(response);

            Assert.IsTrue(asking.Wait(TIMEOUT_MS));
            List<Message> history = ((GetHistoryResponse)asking.Result).History;
            Assert.AreEqual(2, history.Count);
            // The direct casts prove each entry came back as its own concrete type; a wrong type
            // would throw InvalidCastException.
            var broadcast = (RomBroadcastMessage)history[0];
            Assert.AreEqual("Outage", broadcast.Subject);
            Assert.AreEqual("Exchange closed", broadcast.Text);
            Assert.AreEqual(expiration, broadcast.ExpirationTime);
            // A null linked id comes back as Guid.Empty.
            Assert.AreEqual(Guid.Empty, broadcast.LinkedMessageId);
            Assert.AreEqual(5, broadcast.CategoryId);
            Assert.AreEqual("Why?", ((ClientRequest)history[1]).Text);
        }

        [Test]
        public void RequestCategoriesArriveWithTheirParents()
        {
            Task<Packet> asking = Task.Run(() => _session.Send(new GetRequestCategoriesRequest(new JabberID(INTERCEPTOR))));

            var request = new GetRequestCategoriesRequest();
            request.SetProperties(_peer.ReadStanza());
            var categories = new List<RequestCategory>
            {
                new RequestCategory { Id = 1 },
                new RequestCategory { Id = 11, ParentCategoryId = 1 },
            };
            _peer.Write(new GetRequestCategoriesResponse(request, categories));

            Assert.IsTrue(asking.Wait(TIMEOUT_MS));
            List<RequestCategory> received = ((GetRequestCategoriesResponse)asking.Result).RequestCategories;
            CollectionAssert.AreEqual(new[] { 1, 11 }, received.Select(c => c.Id).ToArray());
            // The root category never set a parent, so it arrives as 0; the child keeps parent 1.
            CollectionAssert.AreEqual(new[] { 0, 1 }, received.Select(c => c.ParentCategoryId).ToArray());
        }

        [Test]
        public void PacketTheServerPushesReachesTheHandlerOfItsType()
        {
            var received = new BlockingCollection<Packet>();
            // Handlers are keyed by packet type, so only packets rebuilt as this type reach
            // received.
            _session.AddHandler(typeof(RomBroadcastMessageReadStatusUpdate), received.Add);
            Guid messageId = Guid.NewGuid();

            // Unsolicited: no Send is pending, so the registered handler is the only way the
            // packet is seen.
            _peer.Write(new RomBroadcastMessageReadStatusUpdate(new JabberID("alice@localhost/test"), messageId, true));

            Packet packet;
            Assert.IsTrue(received.TryTake(out packet, TIMEOUT_MS));
            var update = (RomBroadcastMessageReadStatusUpdate)packet;
            Assert.AreEqual(messageId, update.BroadcastMessageId);
            Assert.IsTrue(update.ReadStatus);
        }

        [Test]
        public void UnreadablePacketIsDroppedAndTheNextOneStillArrives()
        {
            var received = new BlockingCollection<Packet>();
            _session.AddHandler(typeof(RomBroadcastMessageReadStatusUpdate), received.Add);
            // The payload namespace is the packet's full type name, which routes the raw stanza to
            // the same packet type.
            string ns = typeof(RomBroadcastMessageReadStatusUpdate).ToString();

            // The same namespace but a value that is not a Guid, so building the packet fails; the
            // session must drop it and keep reading.
            _peer.WriteRaw("<iq type='get' id='x1'><query xmlns='" + ns + "'><BroadcastMessageId>not a guid</BroadcastMessageId></query></iq>");
            _peer.Write(new RomBroadcastMessageReadStatusUpdate(new JabberID("alice@localhost/test"), Guid.Empty, false));

            Packet packet;
            Assert.IsTrue(received.TryTake(out packet, TIMEOUT_MS));
            // The first packet taken is the valid one, so the bad stanza produced nothing; the
            // short wait below confirms nothing else follows.
            Assert.AreNotEqual("x1", packet.ID);
            Assert.IsFalse(received.TryTake(out packet, 200));
        }

        [Test]
        public void RequestStateOutsideTheKnownStatesIsRefusedAndTheStateKept()
        {
            var request = new ClientRequest(new User { UserId = "bob", Role = UserRole.Customer });
            request.State = RequestState.Closed;

            // 42 is outside the defined states, so the setter throws and leaves Closed in place.
            Assert.Throws<InvalidEnumArgumentException>(() => request.State = (RequestState)42);
            Assert.AreEqual(RequestState.Closed, request.State);
        }

        [Test]
        public void CspCannotOpenAClientRequest()
        {
            // The CSP role is refused as a requester when the request is built.
            Assert.Throws<ArgumentException>(() => new ClientRequest(new User { UserId = "carol", Role = UserRole.CSP }));
        }

        [Test]
        public void RequestTextIsCutAfterThreeHundredCharacters()
        {
            // 310 characters go in and the setter keeps the first 300.
            var request = new ClientRequest(new User { UserId = "bob", Role = UserRole.Customer }) { Text = new string('x', 310) };

            Assert.AreEqual(300, request.Text.Length);
        }

        [Test]
        public void CreateCommandCarryingAnotherKindOfMessageHoldsNoRequest()
        {
            var command = new CreateRequestCommand(INTERCEPTOR, new ClientRequest(new User { UserId = "bob", Role = UserRole.Customer }));
            var document = new System.Xml.XmlDocument();
            command.GetProperties(document);
            string ns = typeof(CreateRequestCommand).ToString();
            // Replaces the serialized request inside the command's XML with a serialized broadcast
            // message, so the payload has the wrong type.
            document.DocumentElement["query"]["RequestToCreate", ns].InnerText = MessageUtility.Serialize(new RomBroadcastMessage("bob", "Subject", "Text", null, null, 1, 1));

            var received = new CreateRequestCommand();
            received.SetProperties(document);

            // A payload that deserializes to another message type yields null instead of an
            // exception.
            Assert.IsNull(received.Request);
        }

        [Test]
        public void TextThatHoldsNoSerializedObjectIsRejected()
        {
            // Fails at base64 decoding.
            Assert.Throws<FormatException>(() => MessageUtility.Deserialize("not base64!"));
            // Valid base64, but four bytes that hold no serialized object, so it fails at
            // deserialization.
            Assert.Throws<SerializationException>(() => MessageUtility.Deserialize(Convert.ToBase64String(new byte[] { 1, 2, 3, 4 })));
        }
    }
}
