/*
 * Tests the CDP adapter end to end: SetUp registers a HostDataProvider with ADODB, starts a
 * ComponentManager from the XML configuration with a RecordingMessageSender bound as the
 * system-message sender, and takes the ICdpAdapter from it. Each test first tells the provider how
 * to answer a command prefix, then subscribes to the adapter's label list and polls the observer
 * until it leaves Pending. The tests then check the observer's status and last value, the command
 * texts the provider recorded, the messages sent to the user, and whether the recordset the
 * provider filled gets closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

namespace CdpClient.Tests
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// 017's CdpAdapter, created and started by the component manager from the configuration the host
    /// uses, answering requests from the rows the host's data provider (ADODB) gives it.
    /// </summary>
    [TestFixture]
    public class CdpAdapterTests
    {
        /// <summary>
        /// Only the connection factory and the adapter, with RequestTimeout set to 10; the message
        /// sender is supplied as an external component in SetUp, not by this XML.
        /// </summary>
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"CdpConnectionFactory\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider.AdoConnectionFactory, QUAREVIA.Framework.Service.CdpClient\" />" +
            "  <component name=\"CdpAdapter\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpAdapter, QUAREVIA.Framework.Service.CdpClient\">" +
            "    <argument name=\"RequestTimeout\" value=\"10\" />" +
            "  </component>" +
            "</configuration>";

        /// <summary>Label list columns, in the order of the label attributes the request names.</summary>
        private static readonly string[] LabelListFields =
        {
            "LabelId", "LabelName", "LabelFullName", "LabelShortName", "IsFastMarketIndicationNeeded",
            "IsNewHighIndicationNeeded", "IsNewLowIndicationNeeded", "IsPriceFormattingPossible", "LabelClass",
            "OutputValueType", "LabelDescription", "IsVolumeFormattingPossible", "LabelCategory", "ConsumerClass"
        };

        /// <summary>
        /// Made fresh for each test; it answers only the prefixes a test registers and returns an
        /// error for every other command.
        /// </summary>
        private HostDataProvider _provider;
        /// <summary>
        /// Holds every text the adapter reports to the user; tests expect it to stay empty on an
        /// ordinary failure and to hold exactly one entry when memory runs out.
        /// </summary>
        private RecordingMessageSender _messageSender;
        private ComponentManager _manager;
        private ICdpAdapter _adapter;

        [SetUp]
        public void SetUp()
        {
            _provider = new HostDataProvider();
            _messageSender = new RecordingMessageSender();
            // The ExternalComponent binds the recording sender to ISystemMessageSender, so user
            // messages from the adapter end up in _messageSender.Messages.
            _manager = new ComponentManager(Configuration, null,
                new[] { new ExternalComponent(new[] { typeof(ISystemMessageSender) }, _messageSender) });
            _manager.Startup();
            // The adapter is requested only after Startup.
            _adapter = _manager.GetInstance<ICdpAdapter>();
        }

        [TearDown]
        public void TearDown()
        {
            // The manager goes down before Dispose unregisters the provider (RegisterProvider with
            // null).
            _manager.Shutdown();
            _provider.Dispose();
        }

        [Test]
        public void LabelList_IsBuiltFromTheProvidersRows()
        {
            // Two rows in the order LAST, BID; labelRow fills the fourteen columns in the order of
            // LabelListFields.
            _provider.Answer("request LabelList", LabelListFields,
                labelRow("LAST", "Last trade", "Last trade price", "Last"),
                labelRow("BID", "Bid", "Best bid", "Bid"));

            // Without a mapper the observer yields LabelData; the request runs apart from this
            // thread, so waitForAnswer polls for its result.
            IObserver<IEnumerable<LabelData>> observer = _adapter.LabelListProvider.Subscribe();
            try
            {
                Assert.AreEqual(ObserverStatus.Available, waitForAnswer(observer));
                LabelData[] labels = observer.GetLast().ToArray();
                // The labels keep the order in which the rows were added to the recordset.
                CollectionAssert.AreEqual(new[] { "LAST", "BID" }, labels.Select(l => l.CdpLabelTypeId));
                CollectionAssert.AreEqual(new[] { "Last trade", "Bid" }, labels.Select(l => l.LabelName));
                Assert.AreEqual("Best bid", labels[1].FullName);
                // IsPriceFormattingPossible is the eighth value of labelRow, true for every row it
                // builds.
                Assert.IsTrue(labels[0].IsPriceFormattingPossible);
            }
            finally
            {
                observer.Release();
            }
        }

        [Test]
        public void LabelListRequest_NamesEveryAttributeOnce()
        {
            // No rows are needed: only the command text is checked here.
            _provider.Answer("request LabelList", LabelListFields);

            IObserver<IEnumerable<LabelData>> observer = _adapter.LabelListProvider.Subscribe();
            waitForAnswer(observer);
            observer.Release();

            // Expected text is the prefix, two spaces, then all fourteen field names joined by ",
            // "; Single also asserts that one subscription sent exactly one command.
            Assert.AreEqual("request LabelList  " + string.Join(", ", LabelListFields), _provider.Commands.Single());
        }

        [Test]
        public void LabelListRequest_ForChosenAttributes_NamesOnlyThose()
        {
            _provider.Answer("request LabelList", new[] { "LabelId", "LabelName" }, new object[] { "LAST", "Last trade" });

            // The flags are ORed, so the order they are written in carries nothing; the command
            // asserted below still names LabelId before LabelName.
            IObserver<IEnumerable<string>> observer = _adapter.LabelListProvider.Subscribe(
                new NameMapper(), LabelAttributes.LabelName | LabelAttributes.LabelId);
            try
            {
                Assert.AreEqual(ObserverStatus.Available, waitForAnswer(observer));
                // NameMapper reads column 1, which is LabelName in this two-column answer, so only
                // the names come back.
                CollectionAssert.AreEqual(new[] { "Last trade" }, observer.GetLast());
                Assert.AreEqual("request LabelList  LabelId, LabelName", _provider.Commands.Single());
            }
            finally
            {
                observer.Release();
            }
        }

        [Test]
        public void RowAddedByTheProvider_IsNotifiedAndInTheLastValue()
        {
            _provider.Answer("request LabelList", LabelListFields, labelRow("LAST", "Last trade", "Last trade price", "Last"));

            IObserver<IEnumerable<LabelData>> observer = _adapter.LabelListProvider.Subscribe();
            try
            {
                waitForAnswer(observer);
                var changed = new ManualResetEvent(false);
                // Hooked only after the first answer, so the event is set by the later added row
                // and not by the initial fill.
                observer.LastChanged += (sender, args) => changed.Set();

                // Adding a row to the recordset the provider filled acts as the provider pushing a
                // new label; Single holds because one subscription sent one command.
                _provider.Recordsets.Single().AddNew(labelRow("ASK", "Ask", "Best ask", "Ask"));

                Assert.IsTrue(changed.WaitOne(10000), "no change was notified");
                CollectionAssert.AreEqual(new[] { "LAST", "ASK" }, observer.GetLast().Select(l => l.CdpLabelTypeId));
            }
            finally
            {
                observer.Release();
            }
        }

        [Test]
        public void FailingCommand_LeavesTheObserverFailed()
        {
            // The provider knows no label list request: it answers with an error.
            IObserver<IEnumerable<LabelData>> observer = _adapter.LabelListProvider.Subscribe();
            try
            {
                // With no Answer registered, the provider returns its "Unknown request" error with
                // code 1.
                Assert.AreEqual(ObserverStatus.Failed, waitForAnswer(observer));
                // An ordinary command error fails the observer without telling the user anything.
                CollectionAssert.IsEmpty(_messageSender.Messages);
            }
            finally
            {
                observer.Release();
            }
        }

        [Test]
        public void ProviderOutOfMemory_IsReportedToTheUserOnceUntilItRecovers()
        {
            // The fill callback adds no fields and returns an error with code 782 straight away.
            _provider.Answer("request LabelList", recordset => new ADODB.Error("Not enough memory.", 782));

            IObserver<IEnumerable<LabelData>> first = _adapter.LabelListProvider.Subscribe();
            IObserver<IEnumerable<LabelData>> second = _adapter.LabelListProvider.Subscribe();
            try
            {
                Assert.AreEqual(ObserverStatus.Failed, waitForAnswer(first));
                Assert.AreEqual(ObserverStatus.Failed, waitForAnswer(second));
                // Both subscriptions fail, yet exactly one message is recorded, so the low-memory
                // report is not repeated for the second failure.
                CollectionAssert.AreEqual(new[] { "Low memory resources." }, _messageSender.Messages);
            }
            finally
            {
                first.Release();
                second.Release();
            }
        }

        [Test]
        public void ReleasedObserver_ClosesItsRecordset()
        {
            _provider.Answer("request LabelList", LabelListFields, labelRow("LAST", "Last trade", "Last trade price", "Last"));

            IObserver<IEnumerable<LabelData>> observer = _adapter.LabelListProvider.Subscribe();
            waitForAnswer(observer);
            // Taken before Release so the test can still probe the recordset after the observer
            // lets it go.
            ADODB.Recordset recordset = _provider.Recordsets.Single();
            observer.Release();

            // The close runs on 017's request thread; a closed recordset refuses to move.
            Assert.That(() => isClosed(recordset), Is.True.After(10000, 50));
        }

        /// <summary>
        /// Any exception other than InvalidOperationException escapes and fails the test instead of
        /// counting as closed.
        /// </summary>
        private static bool isClosed(ADODB.Recordset recordset)
        {
            try
            {
                recordset.MoveFirst();
                return false;
            }
            catch (InvalidOperationException)
            {
                return true;
            }
        }

        /// <summary>
        /// Fourteen values in LabelListFields order: id, name, full name, short name, three
        /// indication flags false, IsPriceFormattingPossible true, LabelClass 1u, OutputValueType
        /// 2u, empty description, volume formatting false, category "Quotes", ConsumerClass 0u.
        /// </summary>
        private static object[] labelRow(string id, string name, string fullName, string shortName)
        {
            return new object[] { id, name, fullName, shortName, false, false, false, true, 1u, 2u, "", false, "Quotes", 0u };
        }

        /// <summary>Waits until the observer has its answer; returns its status then.</summary>
        private static ObserverStatus waitForAnswer<T>(IObserver<T> observer)
        {
            // Polls every 20 ms for at most 10 seconds; on timeout it returns Pending, so the
            // caller's status assertion fails instead of the test hanging.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (observer.GetState().Status == ObserverStatus.Pending && DateTime.UtcNow < end)
            {
                Thread.Sleep(20);
            }
            return observer.GetState().Status;
        }

        /// <summary>Reads the label name column of a label list row.</summary>
        private sealed class NameMapper : IDataMapper<string>
        {
            public string Create(IDataRow dataRow)
            {
                // Index 1 is LabelName, because the requests here name LabelId first and LabelName
                // second.
                return dataRow.AsString(1);
            }

            public string Empty
            {
                // The mapper's empty value is null.
                get { return null; }
            }
        }
    }
}
