/*
 * Starts the message center's components once per fixture on a dedicated STA thread running a
 * message loop, adding one extra message provider. It then serves the controller over an IPC
 * channel and reaches it through a remoting proxy, starting it with a recording host. Tests post
 * notices through that proxy, read the grid model's rows on the UI thread through onUi, and check
 * the statistics reported to the host. All tests share one running center, so SetUp deletes every
 * row and resets the host's failure flag before each test. Teardown stops the controller, ends the
 * UI thread and removes the channels, the event and the temporary configuration directory.
 */
namespace Messaging.Tests.MessageCenter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Threading;
    using System.Windows.Forms;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Components;
    using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
    using QUAREVIA.Framework.Service.ApplicationControllerContract;
    using QUAREVIA.Framework.Service.Remoting;
    using QUAREVIA.Framework.UI.Branding;
    using QUAREVIA.Framework.UI.BrandingContract;
    using QUAREVIA.Messaging.Service.ClientContract;
    using QUAREVIA.Messaging.Service.ClientContract.Events;
    using QUAREVIA.Messaging.Service.ControllerContract;
    using QUAREVIA.Messaging.UI.Widgets;

    /// <summary>
    /// The message center process's side (043) in this process: its components started as its Main
    /// starts them, on a UI thread of their own, and its served controller object reached over IPC,
    /// as the host's controller reaches it.
    /// </summary>
    [TestFixture]
    public class MessageCenterClientTests
    {
        /// <summary>
        /// One id per run keeps the IPC port names, the named event and the temporary directory
        /// distinct from other runs.
        /// </summary>
        private static readonly string _id = Guid.NewGuid().ToString("N");
        private static readonly string _remotingInitialized = "msg-tests-init-" + _id;
        /// <summary>
        /// The {0} placeholder is filled with a process id, as the proxy's URL shows when it is
        /// formed.
        /// </summary>
        private static readonly string _portTmpl = "msg-tests-" + _id + "-{0}";

        private string _configDirectory;
        private ComponentManager _components;
        private Thread _ui;
        private EventWaitHandle _initialized;
        private IChannel _client;
        private IpcServer _server;
        private IExtAppController _controller;
        private IMessageCenterController _messageCenter;
        private RecordingHost _host;
        private IMessageGridModel _model;

        /// <summary>A source of messages other than the system log, with links and expiry.</summary>
        private sealed class LinkedMessages : IMessageProvider
        {
            public string Name { get { return "Linked"; } }

            public List<string> GetCategories() { return new List<string> { "Linked" }; }

            public event EventHandler<MessageEventArgs> MessageArrived;

            public void Raise(IMessageCenterMessage message) { MessageArrived(this, new MessageEventArgs(message)); }
        }

        private sealed class LinkedMessage : IMessageCenterMessage
        {
            public Guid Id { get; set; }
            public Guid LinkedId { get; set; }
            public DateTime ReceivedAt { get; set; }
            public DateTime? ExpireAt { get; set; }
            public string Body { get; set; }
            public string Subject { get; set; }
            public bool IsRead { get; set; }
            public MessagePriority Priority { get; set; }
            /// <summary>
            /// Defaults to the provider's single category; the expiry tests set it to null.
            /// </summary>
            public string Category { get; set; } = "Linked";
        }

        private LinkedMessages _linked;

        [OneTimeSetUp]
        public void StartMessageCenter()
        {
            _configDirectory = Path.Combine(Path.GetTempPath(), "msg-tests-" + _id);
            Directory.CreateDirectory(_configDirectory);
            DomainEnvironment.ConfigDirectory = _configDirectory;

            // These two let the test thread wait for startup and see an exception thrown on the UI
            // thread.
            var ready = new ManualResetEvent(false);
            Exception failure = null;
            _ui = new Thread(() =>
            {
                try
                {
                    if (!BrandingHelper.Instance.Initialized)
                        BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
                    // Built on the UI thread, so the components and the model belong to the thread
                    // that later runs the message loop.
                    _components = new ComponentManager(Program.COMPONENTS, null, null);
                    _components.Startup();
                    _model = _components.GetInstance<IMessageGridModel>();
                    _linked = new LinkedMessages();
                    _components.GetInstance<IMessageCenter>().AddProvider(_linked);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                // Set runs whether startup failed or not, so a failure is reported at once instead
                // of after the 60-second wait.
                ready.Set();
                if (failure == null)
                {
                    // With no form this loop runs until it is ended; Shutdown runs only after
                    // that.
                    Application.Run();
                    _components.Shutdown();
                }
            });
            // The model takes arriving messages only on a named thread, as the process's Main names its own.
            _ui.Name = "MessageCenter";
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
            Assert.IsTrue(ready.WaitOne(60000), "the components start");
            // The message argument formats the captured exception into the failure text.
            Assert.IsNull(failure, "the components start: {0}", failure);

            // The controller made this event in the host; here it is made in the same process.
            _initialized = new EventWaitHandle(false, EventResetMode.ManualReset, _remotingInitialized);
            // Registering a client channel with the binary formatter lets RemotingServices.Connect
            // reach the ipc URL below.
            _client = new IpcClientChannel(new Hashtable { { "name", "msg-tests-client-" + _id } }, new BinaryClientFormatterSinkProvider());
            ChannelServices.RegisterChannel(_client, false);
            _server = new IpcServer("msg-tests-" + _id, _remotingInitialized, _portTmpl, "Controller", "ipc://" + _portTmpl + "/Controller");
            // Serves MessageCenterClientController at the "Controller" endpoint under the port
            // template.
            _server.Start(typeof(MessageCenterClientController));

            // The URL is the template with this process's id in place of {0}.
            _controller = (IExtAppController)RemotingServices.Connect(typeof(IExtAppController),
                string.Format("ipc://" + _portTmpl + "/Controller", Process.GetCurrentProcess().Id));
            // The same proxy is cast to the message center interface for posting notices.
            _messageCenter = (IMessageCenterController)_controller;
            _host = new RecordingHost();
            // After Start, the controller sends its statistics and login results to the recording
            // host.
            _controller.Start(_host);
        }

        [OneTimeTearDown]
        public void StopMessageCenter()
        {
            // Each step is guarded because startup may have stopped part way. The controller is
            // stopped before the UI thread is joined, and the join is bounded to 30 seconds.
            if (_controller != null)
                _controller.Stop();
            if (_ui != null)
                _ui.Join(30000);
            if (_server != null)
                _server.Stop();
            if (_client != null)
                ChannelServices.UnregisterChannel(_client);
            if (_initialized != null)
                _initialized.Dispose();
            if (_configDirectory != null)
                Directory.Delete(_configDirectory, true);
        }

        [SetUp]
        public void EmptyTheCentre()
        {
            // Resets the flag that one test sets, since the host is shared.
            _host.Fails = false;
            onUi(() =>
            {
                // ToList copies the rows first because deleting changes the view being enumerated.
                foreach (DataRowView row in rows().ToList())
                    _model.DeleteMessage(row);
            });
        }

        private static void onUi(MethodInvoker action)
        {
            // Runs the action synchronously through the center's invoker, so the model's rows are
            // only touched on the UI thread.
            MessageCenterWindowManager.SyncInvoke.Invoke(action, null);
        }

        private IEnumerable<DataRowView> rows()
        {
            return ((DataView)_model.DataSource).Cast<DataRowView>();
        }

        /// <summary>The messages the grid shows.</summary>
        private List<IMessageCenterMessage> shown()
        {
            var result = new List<IMessageCenterMessage>();
            // The list is filled on the UI thread and returned once Invoke has come back.
            onUi(() => result.AddRange(rows().Select(row => _model.ExtractMessageFromRow(row))));
            return result;
        }

        #region The job: a notice of the host reaches the centre

        [Test]
        public void NoticePostedThroughTheServedControllerShowsInTheCentreAndIsReportedToTheHost()
        {
            // The grid and the host's last statistic are read right after this call, so the test
            // expects NewMessage to finish both before it returns.
            _messageCenter.NewMessage(MessagePriority.Urgent, "Data server", "Connection to the data server is lost.");

            IMessageCenterMessage message = shown().Single();
            Assert.AreEqual("Data server", message.Subject);
            Assert.AreEqual("Connection to the data server is lost.", message.Body);
            Assert.AreEqual("System Log", message.Category);
            Assert.AreEqual(MessagePriority.Urgent, message.Priority);
            Assert.IsFalse(message.IsRead);

            MessageStatistic reported = _host.Last;
            Assert.AreEqual(1, reported.UnreadCount);
            Assert.AreEqual(1, reported.UrgentUnreadCount);
            Assert.AreEqual("Data server", reported.LastMessage.Subject, "the last message crosses to the host as a copy");
            Assert.AreEqual(message.Id, reported.LastMessage.Id);
        }

        [Test]
        public void ServedControllerTellsItsProcess()
        {
            // The controller is served in this test process, so its process id is this one.
            Assert.AreEqual((uint)Process.GetCurrentProcess().Id, _controller.GetProcessId());
        }

        #endregion

        #region The login

        [Test]
        public void RefusedLoginIsReportedToTheHostAsNotLoggedIn()
        {
            using (var server = new XmppPeer("trader", "trader"))
            {
                // The local peer's handler returns null for every stanza; Redirect points the
                // controller's session at the peer's port.
                server.Serve(stanza => null);
                _controller.Redirect("127.0.0.1", (ushort)server.Port);

                _controller.Login(new ConnectionSettings { ProxyType = ProxyTypes.None }, new LoginInfo { Login = "trader", Password = "wrong" });

                bool loggedIn;
                // Waits up to 20 seconds for the host to record a login result, which must be
                // false.
                Assert.IsTrue(_host.Logins.TryTake(out loggedIn, 20000), "the host hears of the login");
                Assert.IsFalse(loggedIn);
            }
        }

        #endregion

        #region Unread messages and statistics

        [Test]
        public void SameUnreadNoticeIsJoinedInOneRowAndCountedTwice()
        {
            // Two identical unread notices share one row, yet the unread count covers all three: 2
            // rows, UnreadCount 3 and no urgent ones.
            _messageCenter.NewMessage(MessagePriority.Normal, "Orders", "Order 42 filled.");
            _messageCenter.NewMessage(MessagePriority.Normal, "Orders", "Order 42 filled.");
            _messageCenter.NewMessage(MessagePriority.Normal, "Orders", "Order 43 filled.");

            Assert.AreEqual(2, shown().Count);
            Assert.AreEqual(3, _host.Last.UnreadCount);
            Assert.AreEqual(0, _host.Last.UrgentUnreadCount);
        }

        [Test]
        public void NoticeRepeatingAReadOneGetsARowOfItsOwn()
        {
            _messageCenter.NewMessage(MessagePriority.Low, "Quotes", "Delayed by 10 minutes.");
            // Once the first notice is read, a repeat no longer joins its row, so there are 2 rows
            // and only 1 unread.
            onUi(() => _model.ExtractMessageFromRow(rows().Single()).IsRead = true);

            _messageCenter.NewMessage(MessagePriority.Low, "Quotes", "Delayed by 10 minutes.");

            Assert.AreEqual(2, shown().Count);
            Assert.AreEqual(1, _host.Last.UnreadCount);
        }

        [Test]
        public void ArchivedMessageIsReadAndNoLongerUnread()
        {
            _messageCenter.NewMessage(MessagePriority.Urgent, "Margin", "Margin call.");
            Assert.AreEqual(1, _host.Last.UnreadCount);

            // Archiving marks the message read, so the count drops from 1 to 0 and no last message
            // is reported.
            onUi(() => _model.MakeMessageArchived(rows().Single()));

            IMessageCenterMessage archived = shown().Single();
            Assert.IsTrue(archived.IsRead);
            Assert.IsTrue(ArchivedMessage.IsArchivedMessage(archived));
            Assert.AreEqual(0, _host.Last.UnreadCount);
            Assert.IsNull(_host.Last.LastMessage);
        }

        [Test]
        public void UpdateStatisticsReportsTheUnreadMessagesAgain()
        {
            _messageCenter.NewMessage(MessagePriority.Normal, "a", "b");
            // Counts the reports so far, because NewMessage has already added at least one.
            int reports = _host.Statistics.Count;

            _messageCenter.UpdateStatistics();

            Assert.AreEqual(reports + 1, _host.Statistics.Count);
            Assert.AreEqual(1, _host.Last.UnreadCount);
        }

        [Test]
        public void UrgentFilterShowsOnlyUrgentMessages()
        {
            _messageCenter.NewMessage(MessagePriority.Urgent, "u", "u");
            _messageCenter.NewMessage(MessagePriority.Low, "l", "l");

            int shownUrgent = 0;
            onUi(() =>
            {
                // The filter is set and cleared in the same UI call, so later reads and tests see
                // every row.
                _model.SetFilter(new MessageSearchParams(null, MessagePriority.Urgent, false));
                shownUrgent = rows().Count();
                _model.SetFilter(new MessageSearchParams(null, null, false));
            });

            Assert.AreEqual(1, shownUrgent);
            Assert.AreEqual(2, shown().Count);
        }

        #endregion

        #region Expiry and failures

        [Test]
        public void ExpiredMessageTakesTheMessagesLinkedToItAway()
        {
            var first = new LinkedMessage { Id = Guid.NewGuid(), Subject = "Outage", Body = "Exchange down.", ReceivedAt = DateTime.Now, Priority = MessagePriority.Urgent };
            var reaction = new LinkedMessage { Id = Guid.NewGuid(), LinkedId = first.Id, Subject = "Outage over", Body = "Exchange up.", ReceivedAt = DateTime.Now, ExpireAt = DateTime.UtcNow.AddMinutes(-1) };
            // This notice is not linked to the others and must survive.
            _messageCenter.NewMessage(MessagePriority.Low, "Other", "Stays.");

            onUi(() => _linked.Raise(first));
            Assert.AreEqual(2, shown().Count);

            // The reaction links to the first message and expired a minute ago; its arrival
            // removes both, leaving only "Other".
            onUi(() => _linked.Raise(reaction));

            Assert.AreEqual("Other", shown().Single().Subject);
        }

        [Test]
        public void ExpiredMessageWithoutCategoryTakesTheMessageLinkedToItAway()
        {
            // Same as above with null categories; the link alone is enough to remove both
            // messages.
            var first = new LinkedMessage { Id = Guid.NewGuid(), Category = null, Subject = "Outage", Body = "Exchange down.", ReceivedAt = DateTime.Now };
            var reaction = new LinkedMessage { Id = Guid.NewGuid(), LinkedId = first.Id, Category = null, Subject = "Outage over", Body = "Exchange up.", ReceivedAt = DateTime.Now, ExpireAt = DateTime.UtcNow.AddMinutes(-1) };

            onUi(() => _linked.Raise(first));
            onUi(() => _linked.Raise(reaction));

            CollectionAssert.IsEmpty(shown());
        }

        [Test]
        public void NoticeStillArrivesWhenTheHostCannotBeReached()
        {
            // With the host set to fail, the statistics report cannot reach it, yet the notice
            // must still be shown.
            _host.Fails = true;

            _messageCenter.NewMessage(MessagePriority.Normal, "Unreported", "The host is gone.");

            Assert.AreEqual("Unreported", shown().Single().Subject);
        }

        #endregion
    }
}
