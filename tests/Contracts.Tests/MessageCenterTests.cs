/*
 * Tests the message center together with the system log provider and the center's preferences
 * manager. A center is built directly and used both as IMessageCenter, to register providers, and
 * as IMessageProvider, to listen and to list categories. Constructing a system log provider over a
 * center is enough for its messages and its category to reach that center. One test starts a
 * component manager from an inline configuration so the recording container receives the provider,
 * and a stub provider injects a message of another category. The preferences tests create the
 * internal PreferencesManager by reflection over a fresh temp directory per test, which teardown
 * removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ClientContract.Events;
using QUAREVIA.Messaging.Service.SystemLogMessageProvider;

namespace Contracts.Tests
{
    /// <summary>
    /// The publisher container a component manager starts in the message-center process; it keeps
    /// the publishers handed to it by type.
    /// </summary>
    public class RecordingPublisherContainer : IMessagePublisherContainer
    {
        /// <summary>
        /// Entries are kept in arrival order, duplicates included, so a test can search for a
        /// specific publisher by reference.
        /// </summary>
        public readonly List<KeyValuePair<MessagePublisherType, IMessagePublisher>> Publishers =
            new List<KeyValuePair<MessagePublisherType, IMessagePublisher>>();

        public void AddPublisher(MessagePublisherType publisherType, IMessagePublisher publisher)
        {
            Publishers.Add(new KeyValuePair<MessagePublisherType, IMessagePublisher>(publisherType, publisher));
        }
    }

    /// <summary>A provider of a message source other than the system log.</summary>
    internal sealed class StubProvider : IMessageProvider
    {
        /// <summary>
        /// May be null; one test passes null to check that the center tolerates a provider without
        /// categories.
        /// </summary>
        private readonly List<string> _categories;

        public StubProvider(string name, List<string> categories)
        {
            Name = name;
            _categories = categories;
        }

        public string Name { get; private set; }

        public List<string> GetCategories()
        {
            return _categories;
        }

        public event EventHandler<MessageEventArgs> MessageArrived;

        public void Raise(IMessageCenterMessage message)
        {
            // With no subscriber the invocation throws NullReferenceException, so Raise is called
            // only after the stub has been added to a center.
            MessageArrived(this, new MessageEventArgs(message));
        }
    }

    /// <summary>
    /// The message center model (137) with the system log provider (022): providers registered
    /// with the center, messages passed on to its listeners, the categories it offers and its local
    /// preferences file.
    /// </summary>
    [TestFixture]
    public class MessageCenterTests
    {
        /// <summary>
        /// Registers RecordingPublisherContainer as the component behind
        /// IMessagePublisherContainer, so GetInstance returns that type and the cast in the first
        /// test holds.
        /// </summary>
        private const string CONTAINER_CONFIGURATION =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "<component type=\"Contracts.Tests.RecordingPublisherContainer, Contracts.Tests\">" +
            "<interface type=\"QUAREVIA.Messaging.Service.ClientContract.IMessagePublisherContainer, QUAREVIA.Messaging.Service.ClientContract\"/>" +
            "</component></configuration>";

        /// <summary>
        /// Returns one object through two interfaces: the out parameter for registering providers
        /// and the return value for listening.
        /// </summary>
        private static IMessageProvider createCenter(out IMessageCenter center)
        {
            var messageCenter = new QUAREVIA.Messaging.Service.MessageCenter.MessageCenter();
            center = messageCenter;
            return messageCenter;
        }

        #region System log messages through the center

        [Test]
        public void SystemLogNoticeReachesTheCenterListenersThroughThePublisherContainer()
        {
            IMessageCenter center;
            IMessageProvider centerProvider = createCenter(out center);
            var received = new List<KeyValuePair<object, IMessageCenterMessage>>();
            // The sender is recorded as well, so the test can check that listeners see the center
            // rather than the system log provider.
            centerProvider.MessageArrived += (sender, e) => received.Add(new KeyValuePair<object, IMessageCenterMessage>(sender, e.Message));

            var provider = new SystemLogMessageProvider(center);
            var manager = new ComponentManager(CONTAINER_CONFIGURATION, null, null);
            manager.Startup();
            try
            {
                var container = (RecordingPublisherContainer)manager.GetInstance<IMessagePublisherContainer>();
                // Find returns a default pair with a null Value when nothing matches, so a missing
                // provider fails the AreSame assertion instead of throwing here.
                KeyValuePair<MessagePublisherType, IMessagePublisher> entry = container.Publishers.Find(p => ReferenceEquals(p.Value, provider));
                Assert.AreSame(provider, entry.Value, "the started container is handed the provider");
                Assert.AreEqual(MessagePublisherType.SystemLog, entry.Key);

                entry.Value.NewMessage(MessagePriority.Urgent, "Connection", "Data server connection lost");
            }
            finally
            {
                // Shutdown runs in finally so the manager is stopped even when an assertion inside
                // fails.
                manager.Shutdown();
            }

            // Checked only after shutdown, so the message must already have reached the listener
            // by then.
            Assert.AreEqual(1, received.Count);
            Assert.AreSame(centerProvider, received[0].Key, "listeners see the center as the sender");
            IMessageCenterMessage message = received[0].Value;
            Assert.AreEqual("System Log", message.Category);
            Assert.AreEqual("Connection", message.Subject);
            Assert.AreEqual("Data server connection lost", message.Body);
            Assert.AreEqual(MessagePriority.Urgent, message.Priority);
            Assert.IsTrue(SystemLogMessageProvider.IsSystemLogMessage(message));
            Assert.AreEqual(Guid.Empty, message.LinkedId);
            Assert.IsNull(message.ExpireAt, "system log notices never expire");
        }

        [Test]
        public void EachSystemLogNoticeIsANewMessage()
        {
            IMessageCenter center;
            IMessageProvider centerProvider = createCenter(out center);
            var received = new List<IMessageCenterMessage>();
            centerProvider.MessageArrived += (sender, e) => received.Add(e.Message);
            IMessagePublisher publisher = new SystemLogMessageProvider(center);

            publisher.NewMessage(MessagePriority.Low, "Same", "Same");
            publisher.NewMessage(MessagePriority.Low, "Same", "Same");

            Assert.AreEqual(2, received.Count);
            // Identical priority, subject and body still yield distinct Ids, so the center does
            // not merge repeated notices.
            Assert.AreNotEqual(received[0].Id, received[1].Id);
        }

        [Test]
        public void MessageOfAnotherCategoryIsNoSystemLogMessage()
        {
            IMessageCenter center;
            IMessageProvider centerProvider = createCenter(out center);
            var stub = new StubProvider("Broadcast", new List<string> { "Trade" });
            center.AddProvider(stub);
            IMessageCenterMessage received = null;
            centerProvider.MessageArrived += (sender, e) => received = e.Message;
            IMessagePublisher systemLog = new SystemLogMessageProvider(center);
            systemLog.NewMessage(MessagePriority.Normal, "s", "b");
            // Keeps the system log message before the stub's message overwrites received.
            IMessageCenterMessage logMessage = received;

            // The foreign message passes through the center unchanged, as the IsInstanceOf check
            // confirms.
            stub.Raise(new ForeignMessage());

            Assert.IsInstanceOf<ForeignMessage>(received);
            Assert.IsFalse(SystemLogMessageProvider.IsSystemLogMessage(received));
            Assert.IsTrue(SystemLogMessageProvider.IsSystemLogMessage(logMessage));
            Assert.Throws<ArgumentNullException>(() => SystemLogMessageProvider.IsSystemLogMessage(null));
        }

        [Test]
        public void FailingListenerIsReportedAndTheOthersStillGetTheMessage()
        {
            IMessageCenter center;
            IMessageProvider centerProvider = createCenter(out center);
            IMessagePublisher publisher = new SystemLogMessageProvider(center);
            var reported = new List<Exception>();
            Action<Exception, string> onReport = (ex, text) => reported.Add(ex);
            int delivered = 0;
            // The first listener throws; the second must still run, so the center invokes each
            // handler separately and reports failures instead of letting them propagate.
            centerProvider.MessageArrived += (sender, e) => { throw new InvalidOperationException("listener fails"); };
            centerProvider.MessageArrived += (sender, e) => delivered++;

            // ExceptionProcessor.Instance is shared across the process, so the handler is removed
            // in finally and other tests do not collect this report.
            ExceptionProcessor.Instance.ExceptionOccurred += onReport;
            try
            {
                publisher.NewMessage(MessagePriority.Normal, "Subject", "Body");
            }
            finally
            {
                ExceptionProcessor.Instance.ExceptionOccurred -= onReport;
            }

            Assert.AreEqual(1, delivered);
            Assert.AreEqual(1, reported.Count);
            Assert.AreEqual("listener fails", reported[0].Message);
        }

        [Test]
        public void ProviderNeedsACenter()
        {
            Assert.Throws<ArgumentNullException>(() => new SystemLogMessageProvider(null));
        }

        #endregion

        #region Categories

        [Test]
        public void CenterOffersTheCategoriesOfAllProvidersOnceInFirstSeenOrder()
        {
            IMessageCenter center;
            IMessageProvider centerProvider = createCenter(out center);
            // The result is discarded; constructing it is enough to put "System Log" first among
            // the center's categories.
            new SystemLogMessageProvider(center);
            center.AddProvider(new StubProvider("Broadcast", new List<string> { "Trade", "System Log", "News" }));
            center.AddProvider(new StubProvider("Unavailable", null));
            center.AddProvider(new StubProvider("Other", new List<string> { "News", "Alerts" }));

            // Traced: "System Log" from the log provider; "Trade" is new; "System Log" repeats and
            // is skipped; "News" is new; the null list adds nothing; "News" repeats; "Alerts" is
            // new. That gives four entries.
            CollectionAssert.AreEqual(new[] { "System Log", "Trade", "News", "Alerts" }, centerProvider.GetCategories());
        }

        #endregion

        #region Local preferences

        /// <summary>
        /// Set anew in SetUp before each test, so tests never share a preferences file.
        /// </summary>
        private string _configDirectory;

        [SetUp]
        public void CreateConfigDirectory()
        {
            // "mc" plus a GUID in N format (32 hex digits, no dashes) gives a unique name under
            // the temp folder.
            _configDirectory = Path.Combine(Path.GetTempPath(), "mc" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_configDirectory);
        }

        [TearDown]
        public void DeleteConfigDirectory()
        {
            // The manager joins its path with backslashes; without MONO_IOMAP they stay in the names.
            foreach (string path in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(_configDirectory) + "*"))
            {
                // The prefix matches both the directory and any file whose name took in the
                // backslash-joined path, so both kinds are removed.
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                else
                    File.Delete(path);
            }
        }

        private IPreferencesManager createPreferencesManager()
        {
            // The type is looked up by name in the center's assembly; throwOnError true makes a
            // missing type fail the test with an exception rather than return null.
            Type type = typeof(QUAREVIA.Messaging.Service.MessageCenter.MessageCenter).Assembly
                .GetType("QUAREVIA.Messaging.Service.MessageCenter.PreferencesManager", true);
            // The second argument, true, allows a non-public constructor to be used.
            var manager = (IPreferencesManager)Activator.CreateInstance(type, true);
            // The path can be set only once per instance, as ConfigPathIsSetOnceAndMustExist
            // checks.
            manager.SetLocalConfigPath(_configDirectory);
            return manager;
        }

        [Test]
        public void SavedPreferencesAreReadBackByTheNextStart()
        {
            IPreferencesManager manager = createPreferencesManager();
            IMessageCenterLocalPreferences preferences = manager.GetLocalPreferences();
            preferences.ShowQUAREVIALogs = false;
            preferences.NotificationTimeout = 12;
            preferences.ArchiveMessagesOnExit = true;
            manager.SetLocalPreferences(preferences);

            // A new manager is used, so the values must come from the saved file rather than from
            // memory.
            IMessageCenterLocalPreferences read = createPreferencesManager().GetLocalPreferences();

            Assert.IsFalse(read.ShowQUAREVIALogs);
            Assert.AreEqual(12, read.NotificationTimeout);
            Assert.IsTrue(read.ArchiveMessagesOnExit);
            // Settings not touched before saving keep their defaults after the reload.
            Assert.IsTrue(read.ShowQUAREVIAMessages);
            Assert.IsTrue(read.DeleteAllConfirmation);
        }

        [Test]
        public void WithoutAFileTheDefaultsApply()
        {
            IMessageCenterLocalPreferences preferences = createPreferencesManager().GetLocalPreferences();

            Assert.IsTrue(preferences.ShowQUAREVIALogs);
            Assert.IsTrue(preferences.ShowQUAREVIAMessages);
            // The default timeout is 5, which is also the value UnreadableFileGivesTheDefaults
            // rewrites in the file.
            Assert.AreEqual(5, preferences.NotificationTimeout);
            Assert.IsFalse(preferences.ArchiveMessagesOnExit);
            Assert.IsTrue(preferences.DeleteAllConfirmation);
        }

        [Test]
        public void UnreadableFileGivesTheDefaults()
        {
            IPreferencesManager writer = createPreferencesManager();
            IMessageCenterLocalPreferences preferences = writer.GetLocalPreferences();
            preferences.ShowQUAREVIALogs = false;
            writer.SetLocalPreferences(preferences);
            // With MONO_IOMAP the backslashes are folders; without it they stay in the file name.
            var candidates = new List<string>(Directory.GetFiles(_configDirectory, "*", SearchOption.AllDirectories));
            candidates.AddRange(Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(_configDirectory) + "*"));
            // Takes the first path ending, by ordinal comparison, in the preferences file name,
            // whichever layout the backslashes produced.
            string file = candidates.Find(f => f.EndsWith("LocalPreferences.xml", StringComparison.Ordinal));
            // Turns the stored timeout of 5 into the invalid 0. This relies on the file containing
            // that exact element text; if it does not, Replace changes nothing and the assertion
            // below fails.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<NotificationTimeout>5<", "<NotificationTimeout>0<"));

            IMessageCenterLocalPreferences read = createPreferencesManager().GetLocalPreferences();

            // ShowQUAREVIALogs was saved as false, so seeing true shows that one bad field
            // discards every stored value.
            Assert.IsTrue(read.ShowQUAREVIALogs, "a stored timeout of 0 fails the whole file");
            Assert.AreEqual(5, read.NotificationTimeout);
        }

        [Test]
        public void CallersGetCopiesAndChangesTakeEffectOnlyWhenSet()
        {
            IPreferencesManager manager = createPreferencesManager();
            var changes = new List<LocalPreferencesChangedEventArgs>();
            manager.LocalPreferencesChanged += (sender, e) => changes.Add(e);
            IMessageCenterLocalPreferences first = manager.GetLocalPreferences();

            first.DeleteAllConfirmation = false;
            // GetLocalPreferences returns a copy, so changing it has no effect until
            // SetLocalPreferences is called.
            Assert.IsTrue(manager.GetLocalPreferences().DeleteAllConfirmation, "a changed copy is not the stored preferences");

            manager.SetLocalPreferences(first);

            Assert.IsFalse(manager.GetLocalPreferences().DeleteAllConfirmation);
            Assert.AreEqual(1, changes.Count);
            Assert.IsFalse(changes[0].LocalPreferences.DeleteAllConfirmation);
            Assert.IsTrue(changes[0].OldLocalPreferences.DeleteAllConfirmation);
            // The event carries its own copy rather than the object the caller passed in.
            Assert.AreNotSame(first, changes[0].LocalPreferences);
        }

        [Test]
        public void NotificationTimeoutMustBePositive()
        {
            IMessageCenterLocalPreferences preferences = createPreferencesManager().GetLocalPreferences();

            // The setter itself validates the value, so an invalid timeout is refused before
            // anything is saved.
            Assert.Throws<ArgumentException>(() => preferences.NotificationTimeout = 0);
        }

        [Test]
        public void ConfigPathIsSetOnceAndMustExist()
        {
            IPreferencesManager manager = createPreferencesManager();
            // A second call is refused even with the same path.
            Assert.Throws<InvalidOperationException>(() => manager.SetLocalConfigPath(_configDirectory));

            Type type = typeof(QUAREVIA.Messaging.Service.MessageCenter.MessageCenter).Assembly
                .GetType("QUAREVIA.Messaging.Service.MessageCenter.PreferencesManager", true);
            var fresh = (IPreferencesManager)Activator.CreateInstance(type, true);
            // A directory that does not exist is refused, and the failed call leaves the path
            // unset.
            Assert.Throws<InvalidOperationException>(() => fresh.SetLocalConfigPath(Path.Combine(_configDirectory, "missing")));
            Assert.Throws<InvalidOperationException>(() => fresh.GetLocalPreferences(), "nothing is read before the path is set");
        }

        #endregion

        /// <summary>A message of another provider.</summary>
        private sealed class ForeignMessage : IMessageCenterMessage
        {
            /// <summary>
            /// Id and ReceivedAt are computed on each read, so two reads differ; the tests rely
            /// only on its type and category.
            /// </summary>
            public Guid Id { get { return Guid.NewGuid(); } }
            public Guid LinkedId { get { return Guid.Empty; } }
            public DateTime ReceivedAt { get { return DateTime.Now; } }
            public DateTime? ExpireAt { get { return null; } }
            public string Body { get; set; }
            public string Subject { get; set; }
            public bool IsRead { get; set; }
            public MessagePriority Priority { get; set; }
            /// <summary>
            /// Any category other than "System Log" marks the message as foreign to
            /// IsSystemLogMessage.
            /// </summary>
            public string Category { get { return "Trade"; } }
        }
    }
}
