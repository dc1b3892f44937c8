namespace Messaging.Tests.IM
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Threading;
    using System.Xml;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Utility.Shell;
    using QUAREVIA.Framework.Service.ApplicationControllerContract;
    using QUAREVIA.Framework.UI.Branding;
    using QUAREVIA.Framework.UI.BrandingContract;
    using QUAREVIA.HostStandIn;
    using QUAREVIA.IM.Domain.Data.Protocol;
    using QUAREVIA.IM.Service.ControllerContract;
    using QUAREVIA.IM.Service.Controller;
    using QUAREVIA.IM.Service.Login;

    using Constants = QUAREVIA.IM.Service.ControllerContract.Constants;

    /// <summary>
    /// The host (its stand-in's window for the messenger) has the IM controller (057) start the
    /// messenger's process (150) beside its assembly; the process logs in to an XMPP server in the
    /// test, takes chats as the host's access allows, sends the text the host pushes to the chat's
    /// sender and ends on Stop.
    /// </summary>
    [TestFixture]
    public class IMClientProcessTests
    {
        private const string PASSWORD = "secret";

        private readonly BlockingCollection<bool> _logins = new BlockingCollection<bool>();
        private string _folder;
        private XmppPeer _peer;
        private IMHostWindow _host;

        [SetUp]
        public void SetUp()
        {
            _folder = Path.Combine(Path.GetTempPath(), "im-process-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            if (!BrandingHelper.Instance.Initialized)
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
            _peer = new XmppPeer("trader", PASSWORD + "," + HashUtility.GenerateHash(PASSWORD));
            _peer.Serve(respond);
        }

        [TearDown]
        public void TearDown()
        {
            _host.StopMessenger();
            _host.Dispose();
            _peer.Dispose();
            Directory.Delete(_folder, true);
        }

        [Test]
        public void HostStartsTheMessengerWhichLogsInAndPushesTheHostsTextToTheUserWhoChattedThenStops()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(IExtAppController).Assembly.Location), Constants.ClientProcessName + ".exe");
            start(PASSWORD, AccessMode.Full);
            Assert.IsTrue(loggedIn(), "the messenger reports its login");

            // With full access the messenger takes every chat; it confirms the one that arrives.
            _peer.WaitForStanza(s => isRequest(s, typeof(GetDelayedMessagesRequest)));
            chatFromBob();
            _peer.WaitForStanza(s => isRequest(s, typeof(RemoveMessageFromCacheRequest)));
            using (ExecutionContext.SuppressFlow())
                _host.PushMessage("Filled at 101.5");

            XmlElement pushed = _peer.WaitForStanza(s => s.LocalName == "message" && s["body"] != null);
            Assert.AreEqual("bob@localhost/" + Constants.IM_RESOURCE_NAME, pushed.GetAttribute("to"));
            Assert.AreEqual("Filled at 101.5", pushed["body"].InnerText);
            _host.StopMessenger();
            Assert.IsFalse(ProcessUtil.IsExeRunning(exe), "the messenger ends on Stop");
        }

        [Test]
        public void RestrictedAccessLeavesChatsOfOtherUsersOnTheServerForLater()
        {
            start(PASSWORD, AccessMode.Restricted);
            Assert.IsTrue(loggedIn());

            _peer.WaitForStanza(s => isRequest(s, typeof(GetDelayedMessagesRequest)));
            chatFromBob();

            XmlElement saved = _peer.WaitForStanza(s => isRequest(s, typeof(SaveDelayedMessageRequest)));
            Assert.AreEqual("interceptor.localhost", saved.GetAttribute("to"));
        }

        [Test]
        public void RefusedLoginIsReportedToTheHost()
        {
            start("wrong", AccessMode.Full);

            Assert.IsFalse(loggedIn());
        }

        /// <summary>
        /// The host points the messenger at its IM server and logs it in with that password and access.
        /// </summary>
        private void start(string password, AccessMode access)
        {
            string ini = Path.Combine(_folder, "quarevia.ini");
            File.WriteAllText(ini, string.Format("[IM]\nServer=127.0.0.1:{0}\nLogin=trader\nPassword={1}\nAccessMode={2}\n", _peer.Port, password, access));
            _host = new IMHostWindow("IMController", new IMController(), new HostIniFile(ini), _folder, _folder);
            _host.Callback.LoggedIn += _logins.Add;
            // NUnit's test context (a remote object) stays in this process.
            using (ExecutionContext.SuppressFlow())
                _host.StartMessenger();
        }

        private bool loggedIn()
        {
            bool isLoggedIn;
            Assert.IsTrue(_logins.TryTake(out isLoggedIn, 60000), "the messenger reports the login");
            return isLoggedIn;
        }

        private void chatFromBob()
        {
            _peer.WriteRaw(string.Format("<message type='chat' from='bob@localhost/{0}' to='trader@localhost/{0}' id='c1'><body>Fill on 42?</body></message>", Constants.IM_RESOURCE_NAME));
        }

        /// <summary>
        /// The server's side: an empty roster, private storage without preferences yet, and success
        /// for every other request.
        /// </summary>
        private static string respond(XmlElement stanza)
        {
            string type = stanza.GetAttribute("type");
            if (stanza.LocalName != "iq" || (type != "get" && type != "set"))
                return null;
            var payload = stanza.FirstChild as XmlElement;
            string answer = type == "get" && payload != null && (payload.NamespaceURI == "jabber:iq:private" || payload.NamespaceURI == "jabber:iq:roster")
                ? payload.OuterXml : string.Empty;
            return "<iq type='result' id='" + stanza.GetAttribute("id") + "'>" + answer + "</iq>";
        }

        private static bool isRequest(XmlElement stanza, Type packetType)
        {
            return stanza.LocalName == "iq" && stanza.FirstChild != null && stanza.FirstChild.NamespaceURI == packetType.FullName;
        }
    }
}
