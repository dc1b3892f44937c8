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
    using QUAREVIA.IM.Service.Controller;
    using QUAREVIA.IM.Service.Login;

    using Constants = QUAREVIA.IM.Service.ControllerContract.Constants;

    /// <summary>
    /// The host (its stand-in's window for the messenger) has the IM controller (057) start the
    /// messenger's process (150) beside its assembly; the process logs in to an XMPP server in the
    /// test, takes a chat, sends the text the host pushes to the chat's sender and ends on Stop.
    /// </summary>
    [TestFixture]
    public class IMClientProcessTests
    {
        private const string PASSWORD = "secret";

        [Test]
        public void HostStartsTheMessengerWhichLogsInAndPushesTheHostsTextToTheUserWhoChattedThenStops()
        {
            string folder = Path.Combine(Path.GetTempPath(), "im-process-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string exe = Path.Combine(Path.GetDirectoryName(typeof(IExtAppController).Assembly.Location), Constants.ClientProcessName + ".exe");
            if (!BrandingHelper.Instance.Initialized)
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
            var logins = new BlockingCollection<bool>();
            using (var peer = new XmppPeer("trader", PASSWORD + "," + HashUtility.GenerateHash(PASSWORD)))
            {
                peer.Serve(respond);
                // The host points the messenger at its IM server and logs it in with full access.
                string ini = Path.Combine(folder, "quarevia.ini");
                File.WriteAllText(ini, "[IM]\nServer=127.0.0.1:" + peer.Port + "\nLogin=trader\nPassword=" + PASSWORD + "\nAccessMode=Full\n");
                using (var host = new IMHostWindow("IMController", new IMController(), new HostIniFile(ini), folder, folder))
                {
                    host.Callback.LoggedIn += logins.Add;
                    try
                    {
                        // NUnit's test context (a remote object) stays in this process.
                        using (ExecutionContext.SuppressFlow())
                            host.StartMessenger();
                        bool loggedIn;
                        Assert.IsTrue(logins.TryTake(out loggedIn, 60000), "the messenger reports its login");
                        Assert.IsTrue(loggedIn);

                        // With full access the messenger takes every chat; it confirms the one that arrives.
                        peer.WaitForStanza(s => isRequest(s, typeof(GetDelayedMessagesRequest)));
                        peer.WriteRaw(string.Format("<message type='chat' from='bob@localhost/{0}' to='trader@localhost/{0}' id='c1'><body>Fill on 42?</body></message>", Constants.IM_RESOURCE_NAME));
                        peer.WaitForStanza(s => isRequest(s, typeof(RemoveMessageFromCacheRequest)));
                        using (ExecutionContext.SuppressFlow())
                            host.PushMessage("Filled at 101.5");

                        XmlElement pushed = peer.WaitForStanza(s => s.LocalName == "message" && s["body"] != null);
                        Assert.AreEqual("bob@localhost/" + Constants.IM_RESOURCE_NAME, pushed.GetAttribute("to"));
                        Assert.AreEqual("Filled at 101.5", pushed["body"].InnerText);
                    }
                    finally
                    {
                        host.StopMessenger();
                    }
                }
            }

            Assert.IsFalse(ProcessUtil.IsExeRunning(exe), "the messenger ends on Stop");
            Directory.Delete(folder, true);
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
