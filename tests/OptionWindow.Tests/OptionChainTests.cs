/*
 * Drives the option chain model end to end through a component manager that starts a real
 * CdpAdapter, with HostDataProvider answering each request text with canned rows. Each test
 * registers answers first, then subscribes the chain to one December 2026 series and waits on the
 * chain's change event or status. SetUp builds provider, manager, adapter and chain in that order,
 * and TearDown releases them in reverse. The helpers turn a list of strikes into call and put rows
 * and read the strikes back from the chain.
 */
using System;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManager;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract;

using CdpClient.Tests;

namespace OptionWindow.Tests
{
    /// <summary>
    /// The option chain of the option window: 033's metadata manager asks 017's CdpAdapter for the
    /// option group and the at-the-money strike of a series, and builds the strikes with their call
    /// and put symbols from the rows the host's data provider (ADODB) answers.
    /// </summary>
    [TestFixture]
    public class OptionChainTests
    {
        /// <summary>
        /// Starts the ADO connection factory and the CdpAdapter with a request timeout of 10; the
        /// message sender is supplied from outside as a recording instance in SetUp.
        /// </summary>
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"CdpConnectionFactory\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider.AdoConnectionFactory, QUAREVIA.Framework.Service.CdpClient\" />" +
            "  <component name=\"CdpAdapter\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpAdapter, QUAREVIA.Framework.Service.CdpClient\">" +
            "    <argument name=\"RequestTimeout\" value=\"10\" />" +
            "  </component>" +
            "</configuration>";

        /// <summary>The option group request of the chain (month and additional properties).</summary>
        private const string ChainRequest = "request InstrumentsGroup  Month, AdditionalProperties";

        /// <summary>The at-the-money request (strike and the at-the-money flag of the calls).</summary>
        private const string AtTheMoneyRequest = "request InstrumentsGroup  Strike, AtTheMoneyStrike";

        /// <summary>
        /// Column order of every chain row built by chainRows: option prefix, month code, year,
        /// strike and the long symbol later returned as FullSymbol.
        /// </summary>
        private static readonly string[] ChainFields = { "Prefix", "Month", "Year", "Strike", "QuareviaLongSymbol" };

        private HostDataProvider _provider;
        private ComponentManager _manager;
        private ICdpAdapter _adapter;
        private OptionMetadataManager _chain;

        [SetUp]
        public void SetUp()
        {
            _provider = new HostDataProvider();
            // The system message sender is not configured in the XML, so it is handed in as an
            // external component registered under ISystemMessageSender.
            _manager = new ComponentManager(Configuration, null,
                new[] { new ExternalComponent(new[] { typeof(ISystemMessageSender) }, new RecordingMessageSender()) });
            _manager.Startup();
            _adapter = _manager.GetInstance<ICdpAdapter>();
            // The chain is built directly over the adapter the manager started, not through the
            // configuration, and must be released by hand in TearDown.
            _chain = new OptionMetadataManager(_adapter, new DataflowTrackerStub());
        }

        [TearDown]
        public void TearDown()
        {
            // Reverse of creation order: the chain that uses the adapter goes first, then the
            // manager that owns the adapter, then the provider.
            _chain.Release();
            _manager.Shutdown();
            _provider.Dispose();
        }

        [Test]
        public void OptionSeries_FillsTheChainWithCallAndPutOfEveryStrike_AndReportsTheAtTheMoneyStrike()
        {
            // Three at-the-money rows in which only 1050 carries the flag, so 1050 is the strike
            // the change event should report.
            _provider.Answer(AtTheMoneyRequest, new[] { "Strike", "AtTheMoneyStrike" },
                new object[] { 1000, false }, new object[] { 1050, true }, new object[] { 1100, false });
            _provider.Answer(ChainRequest, ChainFields, chainRows(1000, 1050, 1100));

            // With no adjacent count the helper passes Int32.MinValue and null, so no trimming
            // happens and all three strikes remain.
            int atTheMoneyStrike = subscribeAndWait(null);

            Assert.AreEqual(1050, atTheMoneyStrike);
            CollectionAssert.AreEquivalent(new[] { 1000, 1050, 1100 }, strikes());
            // 1050 matches a strike exactly, so the nearest strike id is the 1050 one, and both of
            // its symbols come from chainRows.
            var strikeId = _chain.GetStrikeIdForNearestStrike(1050);
            Assert.AreEqual("C.US.EPZ6 1050", _chain.GetSymbolSpecification(OptionType.Call, strikeId).FullSymbol);
            Assert.AreEqual("P.US.EPZ6 1050", _chain.GetSymbolSpecification(OptionType.Put, strikeId).FullSymbol);
            Assert.AreEqual(OptionDataRequestStatus.Available, _chain.OptionDataRequestStatus);
            // The chain request carries the series' commodity as its filter, which ties the
            // command sent to the OptionSeries built in series().
            StringAssert.Contains("for commodity 'F.US.EP' filter options", _provider.Commands.First(c => c.StartsWith(ChainRequest)));
        }

        [Test]
        public void AdjacentStrikeCount_KeepsThatManyStrikesOnEachSideOfTheNearestStrike()
        {
            // Five strikes are registered out of order, which shows that trimming works on strike
            // values and not on row order.
            _provider.Answer(AtTheMoneyRequest, new[] { "Strike", "AtTheMoneyStrike" }, new object[] { 1000, true });
            _provider.Answer(ChainRequest, ChainFields, chainRows(1200, 1000, 1100, 1050, 1150));

            subscribeAndWait(1);

            // Strike 1110 is nearest to 1100; one strike on each side stays.
            CollectionAssert.AreEquivalent(new[] { 1050, 1100, 1150 }, strikes());
        }

        [Test]
        public void FailedOptionGroupRequest_LeavesTheChainUnavailableAndEmpty()
        {
            // Only the at-the-money request has an answer; the option group request gets none and
            // therefore fails.
            _provider.Answer(AtTheMoneyRequest, new[] { "Strike", "AtTheMoneyStrike" }, new object[] { 1000, true });

            bool changed = false;
            _chain.OptionInstrumentDataChanged += (sender, args) => changed = true;
            // No change event is expected here, so instead of subscribeAndWait the test subscribes
            // directly and then polls the status.
            _chain.SubscribeToOptionData(series(), Int32.MinValue, null);

            // Polls every 20 ms for up to 10 seconds; the assertion afterwards decides, since the
            // loop also exits on timeout.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (_chain.OptionDataRequestStatus != OptionDataRequestStatus.Unavailable && DateTime.UtcNow < end)
            {
                Thread.Sleep(20);
            }
            Assert.AreEqual(OptionDataRequestStatus.Unavailable, _chain.OptionDataRequestStatus);
            // A failed group request must not raise the change event, and it leaves the chain with
            // no strikes.
            Assert.IsFalse(changed);
            CollectionAssert.IsEmpty(strikes());
        }

        private static OptionSeries series()
        {
            // The single series used by every test: commodity with country code, month code Z and
            // year 2026, matching the Month and Year fields of chainRows.
            return new OptionSeries { QuareviaOptionCommodityWithCountryCode = "F.US.EP", MonthCode = "Z", Year = "2026" };
        }

        /// <summary>Subscribes the chain to the series and returns the strike it reports as changed.</summary>
        private int subscribeAndWait(int? adjacentStrikeCount)
        {
            // The event is raised from the adapter's side, so a wait handle rather than a flag
            // synchronises it with the test thread.
            var changed = new ManualResetEvent(false);
            int reportedStrike = 0;
            _chain.OptionInstrumentDataChanged += (sender, args) =>
            {
                reportedStrike = args.Data;
                changed.Set();
            };
            // A count switches on trimming around 1110; without one, Int32.MinValue and null
            // request the whole chain.
            _chain.SubscribeToOptionData(series(), adjacentStrikeCount.HasValue ? 1110 : Int32.MinValue, adjacentStrikeCount);
            // Waits up to 10 seconds and fails with a message instead of hanging when the chain
            // never changes.
            Assert.IsTrue(changed.WaitOne(10000), "the chain did not change");
            return reportedStrike;
        }

        private int[] strikes()
        {
            // Maps every strike id back to its strike value so tests can compare plain integers.
            return _chain.GetStrikeIds().Select(id => _chain.GetStrikeSpecification(id).Strike).ToArray();
        }

        private static object[][] chainRows(params int[] strikes)
        {
            // Every strike yields two rows, call then put; chainRows(1000) gives C and P rows for
            // 1000 with symbols "C.US.EPZ6 1000" and "P.US.EPZ6 1000".
            return strikes.SelectMany(strike => new[]
            {
                new object[] { "C", "Z", "2026", strike, "C.US.EPZ6 " + strike },
                new object[] { "P", "Z", "2026", strike, "P.US.EPZ6 " + strike }
            }).ToArray();
        }
    }
}
