/*
 * Runs the messenger's client components, built by a ComponentManager from the COMPONENTS
 * configuration, against an XMPP peer in this process whose answers come from respond. Every test
 * gets a fresh peer and component set from SetUp, logs in through the SoapLoginModule singleton,
 * then checks the stanzas the peer receives and what the session, contact manager and message
 * processors report. Results that arrive on other threads are awaited through ManualResetEvent or
 * BlockingCollection, each bounded by TIMEOUT_MS. The static _moreRosterItems is shared by SetUp,
 * a test and respond, so a test must set it before logging in for the roster answer to carry it.
 */
namespace Messaging.Tests.IM
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Security.Authentication;
    using System.Text;
    using System.Threading;
    using System.Xml;

    using Coversant.SoapBox.Core.IQ;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Components;
    using QUAREVIA.IM.Domain.Data;
    using QUAREVIA.IM.Domain.Data.Protocol;
    using QUAREVIA.IM.Service.ClientContract;
    using QUAREVIA.IM.Service.ClientContract.Events;
    using QUAREVIA.IM.Service.ClientContract.Exceptions;
    using QUAREVIA.IM.Service.Login;
    using QUAREVIA.Metadata.Service.Login;

    using BroadcastProcessor = QUAREVIA.Messaging.Service.BroadcastMessageProvider.Contract.IMessageProcessor;

    /// <summary>
    /// The messenger's client (part 006) as its components are made by a component manager, logged
    /// in through the login module (part 115) to an XMPP server in the test: the contact list, chat
    /// and broadcast messages both ways, and the relogin after a lost connection.
    /// </summary>
    [TestFixture]
    public class UserSessionTests
    {
        /// <summary>
        /// Bounds every wait on a login, an event or a stanza. At 20 seconds it is longer than the
        /// slowest first relogin, which is under 10 seconds, so the reconnect test can see the
        /// session come back.
        /// </summary>
        private const int TIMEOUT_MS = 20000;
        private const string PASSWORD = "secret";

        /// <summary>The session and the managers built on it, with the server the session goes to.</summary>
        private const string COMPONENTS =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "<component type=\"QUAREVIA.IM.Service.Client.UserSession, QUAREVIA.IM.Service.Client\">" +
            "<interface type=\"QUAREVIA.IM.Service.ClientContract.IUserSession, QUAREVIA.IM.Service.ClientContract\"/>" +
            "<argument name=\"Server\" value=\"127.0.0.1\"/><argument name=\"Port\" value=\"{0}\"/>" +
            "<argument name=\"Domain\" value=\"localhost\"/><argument name=\"Redirector\" value=\"127.0.0.1\"/>" +
            "<argument name=\"Resource\" value=\"test\"/></component>" +
            "<component type=\"QUAREVIA.IM.Service.Client.PreferencesManager, QUAREVIA.IM.Service.Client\">" +
            "<interface type=\"QUAREVIA.IM.Service.ClientContract.IPreferencesManager, QUAREVIA.IM.Service.ClientContract\"/></component>" +
            "<component type=\"QUAREVIA.IM.Service.Client.MessageProcessor, QUAREVIA.IM.Service.Client\">" +
            "<interface type=\"QUAREVIA.IM.Service.ClientContract.IMessageProcessor, QUAREVIA.IM.Service.ClientContract\"/></component>" +
            "<component type=\"QUAREVIA.IM.Service.Client.ContactManager, QUAREVIA.IM.Service.Client\">" +
            "<interface type=\"QUAREVIA.IM.Service.ClientContract.IContactManager, QUAREVIA.IM.Service.ClientContract\"/></component>" +
            "<component type=\"QUAREVIA.Messaging.Service.BroadcastMessageProvider.MessageProcessor, QUAREVIA.Messaging.Service.BroadcastMessageProvider\">" +
            "<interface type=\"QUAREVIA.Messaging.Service.BroadcastMessageProvider.Contract.IMessageProcessor, QUAREVIA.Messaging.Service.BroadcastMessageProvider\"/></component>" +
            "</configuration>";

        /// <summary>The vCard nicknames the server holds (dave's vCard query gets an empty result); other users are unknown to it.</summary>
        private static readonly Dictionary<string, string> _nickNames = new Dictionary<string, string>
        {
            { "bob@localhost", "Bobby" },
            { "carol@localhost", "Carol" },
            { "dave@localhost", null },
        };

        /// <summary>Roster items a test adds after bob's.</summary>
        private static string _moreRosterItems;

        private XmppPeer _peer;
        private ComponentManager _components;
        private IUserSession _session;

        [SetUp]
        public void SetUp()
        {
            // The static field outlives a test, so without this reset an earlier test's dave item
            // would appear in every later roster.
            _moreRosterItems = string.Empty;
            // The login module sends the password with its hash.
            _peer = new XmppPeer("alice", PASSWORD + "," + HashUtility.GenerateHash(PASSWORD));
            // respond builds the peer's reply to each stanza the client sends; it returns null for
            // stanzas it does not answer.
            _peer.Serve(respond);
            // The peer's port fills the {0} placeholder, so the session connects to this peer and
            // no other server.
            _components = new ComponentManager(string.Format(COMPONENTS, _peer.Port), null, null);
            // Startup must run before GetInstance hands out any component.
            _components.Startup();
            _session = _components.GetInstance<IUserSession>();
        }

        [TearDown]
        public void TearDown()
        {
            // Logout runs while the components and the peer still exist; only after it are the
            // components shut down and the peer closed.
            _session.Logout();
            _components.Shutdown();
            _peer.Dispose();
        }

        /// <summary>
        /// The server's side: the roster holds bob in the group Desk, vCards give the nicknames,
        /// private storage holds nothing yet, and every other request is answered with success.
        /// </summary>
        private static string respond(XmlElement stanza)
        {
            string type = stanza.GetAttribute("type");
            // Only get and set iqs are answered; messages, presences and iqs of type result or
            // error get no reply.
            if (stanza.LocalName != "iq" || (type != "get" && type != "set"))
                return null;
            string id = stanza.GetAttribute("id");
            var payload = stanza.FirstChild as XmlElement;
            string payloadNamespace = payload != null ? payload.NamespaceURI : null;
            // The roster is fixed: bob in group Desk, followed by whatever items the current test
            // placed in _moreRosterItems.
            if (type == "get" && payloadNamespace == "jabber:iq:roster")
                return result(id, "<query xmlns='jabber:iq:roster'><item jid='bob@localhost' name='bob' subscription='both'><group>Desk</group></item>" + _moreRosterItems + "</query>");
            // vCard lookups are keyed by the iq's to address and end one of three ways: an address
            // missing from _nickNames gets item-not-found, a null entry gets an empty result, and
            // any other entry gets a vCard with that NICKNAME.
            if (type == "get" && payloadNamespace == "vcard-temp")
            {
                string nickName;
                if (!_nickNames.TryGetValue(stanza.GetAttribute("to"), out nickName))
                    return "<iq type='error' id='" + id + "'><error type='cancel'><item-not-found xmlns='urn:ietf:params:xml:ns:xmpp-stanzas'/></error></iq>";
                if (nickName == null)
                    return result(id, string.Empty);
                return result(id, "<vCard xmlns='vcard-temp'><NICKNAME>" + nickName + "</NICKNAME></vCard>");
            }
            if (type == "get" && payloadNamespace == "jabber:iq:private")
                return result(id, payload.OuterXml);
            // Every other get or set, the client's own protocol requests included, gets an empty
            // success.
            return result(id, string.Empty);
        }

        private static string result(string id, string payload)
        {
            // The request's id is copied into the reply because an XMPP client pairs replies to
            // requests by id.
            return "<iq type='result' id='" + id + "'>" + payload + "</iq>";
        }

        private static bool isRequest(XmlElement stanza, Type packetType)
        {
            // The client's own protocol packets are known by the namespace of the iq's first
            // child, which equals the packet type's full .NET name, for example
            // QUAREVIA.IM.Domain.Data.Protocol.GetDelayedMessagesRequest.
            return stanza.LocalName == "iq" && stanza.FirstChild != null && stanza.FirstChild.NamespaceURI == packetType.FullName;
        }

        /// <summary>
        /// Turns the module's callback-based login into a blocking call. The callback stores its
        /// arguments and sets the event; the test fails if the event is not set within TIMEOUT_MS.
        /// A null password passes no LoginInformation at all.
        /// </summary>
        private static SoapLoginEventArgs login(string password)
        {
            SoapLoginEventArgs result = null;
            var done = new ManualResetEvent(false);
            SoapLoginModule.GetInstance().AsyncLogin(password == null ? null : new LoginInformation("alice", password), (sender, e) =>
            {
                result = e;
                done.Set();
            });
            Assert.IsTrue(done.WaitOne(TIMEOUT_MS), "the login ends");
            return result;
        }

        /// <summary>
        /// Logs in as a user who takes every kind of message.
        /// </summary>
        private IMessageProcessor loginForMessages()
        {
            Assert.IsNull(login(PASSWORD).Exception);
            _session.UserRole = UserRole.Guest;
            // Tests that use the result go on only after the client has asked the server for
            // delayed messages, which happens after login.
            _peer.WaitForStanza(s => isRequest(s, typeof(GetDelayedMessagesRequest)));
            return _components.GetInstance<IMessageProcessor>();
        }

        [Test]
        public void LoginThroughTheLoginModuleConnectsTheSessionAndAnnouncesTheUserAvailable()
        {
            var changes = new List<ConnectionStatusChangedEventArgs>();
            // The handler is attached before the login so that the change the login itself causes
            // is recorded.
            _session.ConnectionStatusChanged += (sender, e) => changes.Add(e);

            SoapLoginEventArgs result = login(PASSWORD);

            Assert.IsNull(result.Exception);
            Assert.IsTrue(_session.IsSessionValid());
            Assert.AreEqual("alice@localhost/test", _session.ClientJID.FullJabberID);
            Assert.AreEqual(UserStatus.Available, _session.UserStatus, "the preferences start the user available");
            // A presence with no type attribute means available in XMPP.
            _peer.WaitForStanza(s => s.LocalName == "presence" && !s.HasAttribute("type"));
            Assert.AreEqual(1, changes.Count);
            Assert.IsTrue(changes[0].IsConnected);
            Assert.AreEqual(StatusChangeReason.Login, changes[0].StatusChangeReason);
        }

        [Test]
        public void RefusedLoginReachesTheLoginHandlerAndLeavesTheSessionOffline()
        {
            var changes = new List<ConnectionStatusChangedEventArgs>();
            _session.ConnectionStatusChanged += (sender, e) => changes.Add(e);

            // The peer accepts only PASSWORD joined with its hash, so "wrong" is refused.
            SoapLoginEventArgs result = login("wrong");

            Assert.IsInstanceOf<AuthenticationException>(result.Exception);
            Assert.IsFalse(_session.IsSessionValid());
            Assert.IsFalse(SoapLoginModule.GetInstance().TryingToRelogin, "a refused login is not tried again");
            Assert.IsEmpty(changes, "a failed login raises no connection change");
        }

        [Test]
        public void LoginWithoutCredentialsLogsInAgainWithTheStoredOnes()
        {
            login(PASSWORD);
            _session.Logout();

            // A null password means no LoginInformation is passed; the login still succeeds after
            // the earlier one.
            Assert.IsNull(login(null).Exception);
            Assert.IsTrue(_session.IsSessionValid());
        }

        [Test]
        public void ContactListComesFromTheRosterUnderTheContactsVCardNames()
        {
            login(PASSWORD);
            var contacts = _components.GetInstance<IContactManager>();

            // Contacts are looked up by user id without the domain.
            Contact bob = contacts.GetContact("bob");

            // The name comes from the vCard nickname Bobby, not from the roster's item name bob.
            Assert.AreEqual("Bobby", bob.DisplayName);
            Assert.AreEqual("Desk", bob.Group);
            CollectionAssert.AreEqual(new[] { "Desk" }, contacts.GetGroups());
            // After login the client sends a presence probe to each roster contact, here bob.
            _peer.WaitForStanza(s => s.LocalName == "presence" && s.GetAttribute("type") == "probe" && s.GetAttribute("to") == "bob@localhost");
        }

        [Test]
        public void ContactWhoseVCardQueryGetsAnEmptyResultIsListedUnderItsRosterName()
        {
            // Set before login so the roster answer includes dave; his vCard answer is empty, so
            // his display name falls back to his roster name.
            _moreRosterItems = "<item jid='dave@localhost' name='dave' subscription='both'><group>Desk</group></item>";
            login(PASSWORD);

            Assert.AreEqual("dave", _components.GetInstance<IContactManager>().GetContact("dave").DisplayName);
        }

        [Test]
        public void DisplayNameAContactChoseArrivesWithItsPresenceAndTheUsersOwnGoesOutWithHers()
        {
            login(PASSWORD);
            var contacts = _components.GetInstance<IContactManager>();
            var renamed = new BlockingCollection<ContactDisplayNameChangedEventArgs>();
            contacts.ContactDisplayNameChanged += (sender, e) => renamed.Add(e);
            var preferencesManager = _components.GetInstance<IPreferencesManager>();
            IMPreferences preferences = preferencesManager.GetPreferences();
            preferences.DisplayName = "Alice A.";

            // A nick in an incoming presence overrides the vCard name Bobby; because the presence
            // has no type, it also marks bob available.
            _peer.WriteRaw("<presence from='bob@localhost/test' to='alice@localhost/test'><nick xmlns='http://jabber.org/protocol/nick'>Robert</nick></presence>");
            // Saving preferences with a changed display name makes the client send its own
            // presence carrying that nick.
            preferencesManager.SetPreferences(preferences);

            ContactDisplayNameChangedEventArgs change;
            Assert.IsTrue(renamed.TryTake(out change, TIMEOUT_MS), "the new name arrives");
            Assert.AreEqual("bob", change.UserId);
            Assert.AreEqual("Robert", change.DisplayName);
            Assert.AreEqual("Robert", contacts.GetContact("bob").DisplayName);
            Assert.AreEqual(UserStatus.Available, contacts.GetContact("bob").Status);
            // The indexer takes an element name and a namespace, so only a presence that carries a
            // nick element matches.
            XmlElement own = _peer.WaitForStanza(s => s.LocalName == "presence" && s["nick", "http://jabber.org/protocol/nick"] != null);
            Assert.AreEqual("Alice A.", own.InnerText);
            Assert.IsFalse(own.HasAttribute("to"), "the server hands it to the contacts");
        }

        [Test]
        public void AddedContactIsAskedForSubscriptionAndPutOnTheRosterInItsGroup()
        {
            login(PASSWORD);
            var contacts = _components.GetInstance<IContactManager>();
            Contact announced = null;
            contacts.ContactAdded += (sender, e) => announced = e.Contact;

            // Carol's display name comes from her vCard; adding her sends a subscribe presence and
            // a roster set, both checked below.
            Contact carol = contacts.AddContact("carol", "Desk");

            Assert.AreEqual("Carol", carol.DisplayName);
            Assert.AreEqual("Desk", carol.Group);
            Assert.AreSame(carol, announced);
            Assert.AreSame(carol, contacts.GetContact("carol"));
            _peer.WaitForStanza(s => s.LocalName == "presence" && s.GetAttribute("type") == "subscribe" && s.GetAttribute("to") == "carol@localhost");
            XmlElement roster = _peer.WaitForStanza(s => s.LocalName == "iq" && s.GetAttribute("type") == "set" && s.FirstChild.NamespaceURI == "jabber:iq:roster");
            // roster.FirstChild is the query element and its first child is the item; the item's
            // InnerText is the text of its group element.
            XmlElement item = (XmlElement)roster.FirstChild.FirstChild;
            Assert.AreEqual("carol@localhost", item.GetAttribute("jid"));
            Assert.AreEqual("Desk", item.InnerText);
        }

        [Test]
        public void UserTheServerDoesNotKnowIsNotAdded()
        {
            login(PASSWORD);
            var contacts = _components.GetInstance<IContactManager>();

            // "nobody" is missing from _nickNames, so the vCard lookup gets item-not-found, which
            // surfaces as UserNotExistsException.
            Assert.Throws<UserNotExistsException>(() => contacts.AddContact("nobody", "Desk"));
            // A failed add leaves no contact behind.
            Assert.IsFalse(contacts.ContactExists("nobody"));
        }

        [Test]
        public void ChatGoesToThePeerAndAReceivedChatReachesItsSubscriberAndLeavesTheServerCache()
        {
            IMessageProcessor processor = loginForMessages();
            var received = new BlockingCollection<Message>();
            // Subscribers register per message type, so only chats reach this handler.
            processor.SubscribeToMessageReceived(typeof(ChatMessage), (sender, e) => received.Add(e.Message));

            // The arguments are recipient, sender, text and id, as the checks on the sent stanza
            // show.
            processor.SendMessage(new ChatMessage("bob", "alice", "Hello Bob", "m1"));
            XmlElement sent = _peer.WaitForStanza(s => s.LocalName == "message" && s.GetAttribute("type") == "chat");
            _peer.WriteRaw("<message type='chat' from='bob@localhost/test' to='alice@localhost/test' id='m2'><body>Hi Alice</body></message>");

            // The recipient is bob at domain localhost with the resource test, the Domain and
            // Resource arguments from COMPONENTS.
            Assert.AreEqual("bob@localhost/test", sent.GetAttribute("to"));
            Assert.AreEqual("m1", sent.GetAttribute("id"));
            Assert.AreEqual("Hello Bob", sent["body"].InnerText);
            Message message;
            Assert.IsTrue(received.TryTake(out message, TIMEOUT_MS), "the chat arrives");
            Assert.IsInstanceOf<ChatMessage>(message);
            Assert.AreEqual("bob", message.From);
            Assert.AreEqual("Hi Alice", message.Text);
            // Once a chat is delivered, the client asks the server to drop its cached copy, naming
            // the message id m2.
            XmlElement confirmation = _peer.WaitForStanza(s => isRequest(s, typeof(RemoveMessageFromCacheRequest)));
            StringAssert.Contains("m2", confirmation.InnerXml);
        }

        [Test]
        public void ChatToAUserWhoTakesOnlySupportMessagesIsSavedOnTheServerForLater()
        {
            login(PASSWORD);
            // The Customer role makes the client keep chats from ordinary contacts off the local
            // queue.
            _session.UserRole = UserRole.Customer;
            var processor = _components.GetInstance<IMessageProcessor>();
            var received = new BlockingCollection<Message>();
            processor.SubscribeToMessageReceived(typeof(ChatMessage), (sender, e) => received.Add(e.Message));

            _peer.WriteRaw("<message type='chat' from='bob@localhost/test' to='alice@localhost/test' id='m3'><body>Are you there?</body></message>");

            XmlElement saved = _peer.WaitForStanza(s => isRequest(s, typeof(SaveDelayedMessageRequest)));
            Assert.AreEqual("interceptor.localhost", saved.GetAttribute("to"));
            // The DelayedPacket element holds base64 of UTF-8 text, which deserializes to a
            // DelayedPacket and contains the original chat body.
            Assert.IsInstanceOf<DelayedPacket>(MessageUtility.Deserialize(saved["DelayedPacket"].InnerText));
            StringAssert.Contains("Are you there?", Encoding.UTF8.GetString(Convert.FromBase64String(saved["DelayedPacket"].InnerText)), "the chat is what is saved");
            // The saved chat was neither queued as unread nor handed to the subscriber.
            Assert.IsEmpty(processor.GetUnreadMessages(typeof(ChatMessage)));
            Assert.AreEqual(0, received.Count);
        }

        [Test]
        public void BroadcastGoesAsAHeadlineToEachRecipientAndAReceivedOneReachesItsSubscriber()
        {
            IMessageProcessor processor = loginForMessages();
            var received = new BlockingCollection<Message>();
            processor.SubscribeToMessageReceived(typeof(BroadcastMessage), (sender, e) => received.Add(e.Message));
            // The recipient string is empty because the recipients come from the Recipients list.
            var broadcast = new BroadcastMessage(string.Empty, "alice", "Desk closes at noon", "b1");
            broadcast.Recipients.Add(new Contact("bob", "Bobby", "Desk", UserStatus.Available, false));
            broadcast.Recipients.Add(new Contact("carol", "Carol", "Desk", UserStatus.Available, false));

            processor.SendMessage(broadcast);
            // One headline goes out per recipient; the checks assume the order in which the
            // recipients were added, bob then carol.
            XmlElement toBob = _peer.WaitForStanza(s => s.LocalName == "message" && s.GetAttribute("type") == "headline");
            XmlElement toCarol = _peer.WaitForStanza(s => s.LocalName == "message" && s.GetAttribute("type") == "headline");
            // An incoming headline reaches subscribers as a BroadcastMessage.
            _peer.WriteRaw("<message type='headline' from='bob@localhost/test' to='alice@localhost/test' id='b2'><body>Noted</body></message>");

            Assert.AreEqual("bob@localhost/test", toBob.GetAttribute("to"));
            Assert.AreEqual("carol@localhost/test", toCarol.GetAttribute("to"));
            Assert.AreEqual("b1", toCarol.GetAttribute("id"));
            Assert.AreEqual("Desk closes at noon", toCarol["body"].InnerText);
            Message message;
            Assert.IsTrue(received.TryTake(out message, TIMEOUT_MS), "the broadcast arrives");
            Assert.IsInstanceOf<BroadcastMessage>(message);
            Assert.AreEqual("Noted", message.Text);
        }

        [Test]
        public void MessageCenterBroadcastProcessorAsksTheInterceptorOverTheRealSession()
        {
            // The alias names the broadcast provider's processor, which must exist before the
            // login that makes it query the interceptor.
            Assert.IsNotNull(_components.GetInstance<BroadcastProcessor>());

            login(PASSWORD);

            XmlElement asked = _peer.WaitForStanza(s => isRequest(s, typeof(RomBroadcastMessageRequestForNotRead)));
            Assert.AreEqual("interceptor.localhost", asked.GetAttribute("to"));
        }

        [Test]
        public void LostConnectionIsLoggedInAgainAfterTheReloginDelay()
        {
            login(PASSWORD);
            // Attached after the login, so the collection sees only the loss and the return.
            var changes = new BlockingCollection<ConnectionStatusChangedEventArgs>();
            _session.ConnectionStatusChanged += (sender, e) => changes.Add(e);

            _peer.DropConnection();

            ConnectionStatusChangedEventArgs lost, back;
            Assert.IsTrue(changes.TryTake(out lost, TIMEOUT_MS), "the loss is reported");
            Assert.IsFalse(lost.IsConnected);
            Assert.AreEqual(StatusChangeReason.NetworkProblems, lost.StatusChangeReason);
            // The first relogin waits 2 to 10 seconds.
            Assert.IsTrue(changes.TryTake(out back, TIMEOUT_MS), "the session logs in again");
            Assert.IsTrue(back.IsConnected);
            // The count is two: the first login plus one relogin.
            Assert.AreEqual(2, _peer.Logins);
            Assert.IsTrue(_session.IsSessionValid());
        }

        [Test]
        public void ReloginDelayStaysAtTwoToTenSecondsForSixTriesThenDoublesEveryFiveUpToThreeToFiveMinutes()
        {
            // The calculator is a private nested type, reached by reflection; the true argument to
            // CreateInstance allows a non-public constructor.
            Type calculatorType = typeof(SoapLoginModule).GetNestedType("ReloginDelayCalculator", BindingFlags.NonPublic);
            object calculator = Activator.CreateInstance(calculatorType, true);
            MethodInfo getDelay = calculatorType.GetMethod("GetReloginDelay");
            MethodInfo increment = calculatorType.GetMethod("IncrementReloginDelayLimits");
            var lower = new List<int>();
            var upper = new List<int>();
            // For 40 tries, the limits in force are recorded before each draw, and the limits are
            // raised after it.
            for (int attempt = 0; attempt < 40; attempt++)
            {
                lower.Add((int)calculatorType.GetField("_reloginDelayActualLowerLimit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(calculator));
                upper.Add((int)calculatorType.GetField("_reloginDelayActualUpperLimit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(calculator));
                int delay = (int)getDelay.Invoke(calculator, null);
                // The upper limit is exclusive, so a drawn delay lies between lower and upper
                // minus one.
                Assert.That(delay, Is.InRange(lower[attempt], upper[attempt] - 1));
                increment.Invoke(calculator, null);
            }

            // The checks sample block edges, the lower limit at a block's first try and the upper
            // limit at its last: tries 0 to 5 at 2000 and 10000, tries 6 to 10 at 4000 and 20000.
            // Three doublings from 4000 give 32000 at try 21. From try 26 the limits are 180000
            // and 300000, where a further doubling would give 64000 and 320000.
            Assert.AreEqual(new[] { 2000, 10000 }, new[] { lower[5], upper[5] }, "the first six tries");
            Assert.AreEqual(new[] { 4000, 20000 }, new[] { lower[6], upper[10] }, "the next five");
            Assert.AreEqual(new[] { 32000, 160000 }, new[] { lower[21], upper[25] });
            Assert.AreEqual(new[] { 180000, 300000 }, new[] { lower[26], upper[39] }, "the limit instead of 64 to 320 seconds");

            // Resetting puts the limits back to their starting values.
            calculatorType.GetMethod("ResetReloginDelayLimits").Invoke(calculator, null);
            Assert.That((int)getDelay.Invoke(calculator, null), Is.InRange(2000, 9999), "a reset starts over");
        }
    }
}
