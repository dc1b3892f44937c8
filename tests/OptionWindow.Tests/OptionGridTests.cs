/*
 * Builds the option window grid model over a real CdpAdapter, a column manager kept in a temporary
 * preferences file, and a chain loaded for one series with strikes 1000 and 1050. SetUp registers
 * every canned answer before anything starts, waits until the column metadata is ready, then waits
 * for the chain to change before it creates the supervisor and the data source on top of them. The
 * tests add or remove call and put Bid columns on the supervisor, call Synchronize on the data
 * source, and poll Refresh until feed values and band parameters show up in cells and band
 * captions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.HostStandIn;
using QUAREVIA.Market.Service.ColumnManager;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.OptionWindow.Controller;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManager;
using QUAREVIA.Options.OptionWindow.Model.OptionSupervisor;

using OptionCalculationParameterData = QUAREVIA.Options.OptionWindow.Domain.OptionCalculationParameterData;

using CdpClient.Tests;
using HostDataProvider = CdpClient.Tests.HostDataProvider;

namespace OptionWindow.Tests
{
    /// <summary>
    /// The grid model of the option window: 033's supervisor and data source lay the chain out as
    /// call columns, the strike column and put columns, one row per strike, with the label columns
    /// of the option window column table (087) over the label list and labels of 017's CdpAdapter.
    /// </summary>
    [TestFixture]
    public class OptionGridTests
    {
        /// <summary>
        /// Same adapter configuration as the chain tests: the ADO connection factory and a
        /// CdpAdapter with a request timeout of 10.
        /// </summary>
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"CdpConnectionFactory\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider.AdoConnectionFactory, QUAREVIA.Framework.Service.CdpClient\" />" +
            "  <component name=\"CdpAdapter\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpAdapter, QUAREVIA.Framework.Service.CdpClient\">" +
            "    <argument name=\"RequestTimeout\" value=\"10\" />" +
            "  </component>" +
            "</configuration>";

        /// <summary>
        /// Order of the LabelList columns; the single BID row in SetUp supplies values in exactly
        /// this order.
        /// </summary>
        private static readonly string[] LabelListFields =
        {
            "LabelId", "LabelName", "LabelFullName", "LabelShortName", "IsFastMarketIndicationNeeded",
            "IsNewHighIndicationNeeded", "IsNewLowIndicationNeeded", "IsPriceFormattingPossible", "LabelClass",
            "OutputValueType", "LabelDescription", "IsVolumeFormattingPossible", "LabelCategory", "ConsumerClass"
        };

        private HostDataProvider _provider;
        private string _preferencesFile;
        private OptionColumnManager _columnManager;
        private ComponentManager _manager;
        private OptionMetadataManager _chain;
        private OptionSupervisor _supervisor;
        private OptionWindowDataSource _dataSource;

        [SetUp]
        public void SetUp()
        {
            _provider = new HostDataProvider();
            // The BID label's short name "Bid" is what CreateDataLabelId("Bid") picks in the tests
            // and what shows as the short caption.
            _provider.Answer("request LabelList", LabelListFields,
                new object[] { "BID", "Bid", "Bid", "Bid", false, false, false, true, 1u, 4u, "Best bid", false, "Quotes", 4u });
            // Marks 1050 as the at-the-money strike of the chain.
            _provider.Answer("request InstrumentsGroup  Strike, AtTheMoneyStrike", new[] { "Strike", "AtTheMoneyStrike" },
                new object[] { 1050, true });
            // Two strikes, each with a call row and a put row, give the grid exactly two rows.
            _provider.Answer("request InstrumentsGroup  Month, AdditionalProperties", new[] { "Prefix", "Month", "Year", "Strike", "QuareviaLongSymbol" },
                new object[] { "C", "Z", "2026", 1000, "C.US.EPZ6 1000" }, new object[] { "P", "Z", "2026", 1000, "P.US.EPZ6 1000" },
                new object[] { "C", "Z", "2026", 1050, "C.US.EPZ6 1050" }, new object[] { "P", "Z", "2026", 1050, "P.US.EPZ6 1050" });

            // The raw bid 12.5 comes with its formatted field "12.50"; the call bid cell is
            // expected to show that formatted text.
            _provider.Answer("Request Current BID", new[] { "BID", "BID:1" }, new object[] { 12.5, "12.50" });
            _provider.Answer("Request Current optionpricestatus", new[] { "optionpricestatus" }, new object[] { 0 });
            // Band parameters come from these fields: the underlying price text "1052.25",
            // volatility 0.2534 expected as "0.25", and days to expiration 5 expected as "5".
            _provider.Answer("Request Current underlyingprice", new[] { "underlyingprice:1", "expirationdate:2", "averagevolatility:2", "optionintrate:2", "optiondaystoexp:2" },
                new object[] { "1052.25", new DateTime(2026, 12, 18, 0, 0, 0, DateTimeKind.Utc), 0.2534, 0.045, 5 });

            _manager = new ComponentManager(Configuration, null,
                new[] { new ExternalComponent(new[] { typeof(ISystemMessageSender) }, new RecordingMessageSender()) });
            _manager.Startup();
            var adapter = _manager.GetInstance<ICdpAdapter>();

            // A unique temporary file per test keeps column preferences apart between runs;
            // TearDown deletes it.
            _preferencesFile = Path.Combine(Path.GetTempPath(), "OptionWindow.Tests." + Guid.NewGuid().ToString("N") + ".xml");
            var preferences = new HostPreferenceManager(_preferencesFile);
            _columnManager = new OptionColumnManager(adapter, new HostObjects(), preferences);
            _columnManager.Start();
            var columns = _columnManager.ColumnMetaDataProvider;
            // SetUp waits for column metadata here, before the supervisor is built over the same
            // metadata provider.
            waitFor(() => columns.IsMetaDataReady, "column metadata");

            _chain = new OptionMetadataManager(adapter, new DataflowTrackerStub());
            var changed = new ManualResetEvent(false);
            _chain.OptionInstrumentDataChanged += (sender, args) => changed.Set();
            // Int32.MinValue with a null count loads the whole chain; the supervisor and data
            // source are only created after the change event has fired.
            _chain.SubscribeToOptionData(new OptionSeries { QuareviaOptionCommodityWithCountryCode = "F.US.EP", MonthCode = "Z", Year = "2026" }, Int32.MinValue, null);
            Assert.IsTrue(changed.WaitOne(10000), "the chain did not change");

            // PricingContexts hands out context ids.
            _supervisor = new OptionSupervisor(adapter, columns, null, _chain, new PricingContexts());
            var systemWidePreferences = new SystemWidePreferencesConsumer(preferences);
            systemWidePreferences.LoadAndSubscribe(string.Empty);
            _dataSource = new OptionWindowDataSource(_chain, _supervisor, new OptionWindowAppeareanceManager(systemWidePreferences));
        }

        [TearDown]
        public void TearDown()
        {
            // Reverse of creation order: supervisor and chain are released before the column
            // manager stops and the manager shuts down, and only then are the provider and the
            // preferences file removed.
            _supervisor.Release();
            _chain.Release();
            _columnManager.Stop();
            _manager.Shutdown();
            _provider.Dispose();
            File.Delete(_preferencesFile);
        }

        [Test]
        public void Synchronize_LaysTheChainOutAsCallColumnsStrikeAndPutColumns_WithTheFeedsValuesAndBandParameters()
        {
            // One Bid column per option type gives three columns: call Bid, strike, put Bid.
            _supervisor.AddOptionEntity(OptionType.Call, ColumnTypeId.CreateDataLabelId("Bid"));
            _supervisor.AddOptionEntity(OptionType.Put, ColumnTypeId.CreateDataLabelId("Bid"));

            _dataSource.Synchronize();

            // Columns are ordered by band: calls on the left, the strike column in the middle,
            // puts on the right.
            CollectionAssert.AreEqual(new[] { "Call", "Strike", "Put" }, _dataSource.Columns.Select(c => c.BandKey).ToArray());
            CollectionAssert.AreEqual(new[] { "Bid", "Strike", "Bid" }, _dataSource.Columns.Select(c => c.ShortCaption).ToArray());
            // Column 1 is the strike column; AreEquivalent is used because only the set of strike
            // texts in rows 0 and 1 is checked, not their order.
            CollectionAssert.AreEquivalent(new[] { "1000", "1050" }, Enumerable.Range(0, 2).Select(row => _dataSource.GetCell(row, 1).Text).ToArray());
            // 1049 is not a strike; the row of the nearest strike, 1050, is returned.
            int row1050 = _dataSource.GetRowIndex(1049);
            Assert.AreEqual(1050, _dataSource.GetStrikePrice(row1050), "a strike maps to the row of the nearest strike");

            // The window subscribes the cells it shows; the call bid of strike 1050 is one of them.
            var cell = (OptionWindowCell)_dataSource.GetCell(row1050, 0);
            // Cells receive feed values only once subscribed, so the test subscribes the call bid
            // cell itself before polling.
            cell.Subscribe();
            waitFor(() =>
            {
                // Refresh is called on every poll, since the cell text only changes when the data
                // source refreshes.
                _dataSource.Refresh();
                return cell.Text == "12.50";
            }, "the call bid of strike 1050");

            // The Call band's caption carries the calculation parameters taken from the
            // underlyingprice request.
            var callParameters = _dataSource.GetBand("Call").BandCaptionData.OptionCalculationParameterData;
            Assert.AreEqual("1052.25", callParameters.UnderlyingPrice);
            Assert.AreEqual("0.25", callParameters.Volatility);
            Assert.AreEqual("5", callParameters.DaysToExpiration);
        }

        [Test]
        public void RemovingTheLastCallColumn_LeavesStrikeAndPuts_AndTheCallBandWithoutParameters()
        {
            _supervisor.AddOptionEntity(OptionType.Call, ColumnTypeId.CreateDataLabelId("Bid"));
            _supervisor.AddOptionEntity(OptionType.Put, ColumnTypeId.CreateDataLabelId("Bid"));
            _dataSource.Synchronize();
            waitFor(() =>
            {
                _dataSource.Refresh();
                // Polls until the call band shows 1052.25, so the removal below happens while the
                // band has parameters set.
                return _dataSource.GetBand("Call").BandCaptionData.OptionCalculationParameterData.UnderlyingPrice == "1052.25";
            }, "the call band parameters");

            // Single also asserts that exactly one call column exists before it is removed.
            _supervisor.RemoveOptionEntity(_supervisor.GetOptionEntityIds(OptionType.Call).Single());
            _dataSource.Synchronize();

            CollectionAssert.AreEqual(new[] { "Strike", "Put" }, _dataSource.Columns.Select(c => c.BandKey).ToArray());
            // With no call columns left, the band falls back to the shared Empty instance, checked
            // by reference.
            Assert.AreSame(OptionCalculationParameterData.Empty, _dataSource.GetBand("Call").BandCaptionData.OptionCalculationParameterData);
        }

        /// <summary>
        /// Polls every 20 ms for up to 10 seconds, then checks the condition once more, so a
        /// condition that turns true right at the deadline still passes; on failure the message
        /// names what was awaited.
        /// </summary>
        private static void waitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < end)
            {
                Thread.Sleep(20);
            }
            Assert.IsTrue(condition(), what + " is not ready");
        }

        /// <summary>The host's pricing contexts: one context id for every month and option type.</summary>
        private sealed class PricingContexts : IOptionValueCalculationContextManager
        {
            /// <summary>
            /// Caches one Guid per context key, so repeated calls with an equal key return the same
            /// id.
            /// </summary>
            private readonly Dictionary<OptionValueCalculationContextId, Guid> _ids = new Dictionary<OptionValueCalculationContextId, Guid>();

            /// <summary>
            /// Merging and removing contexts are no-ops; ids are created lazily in
            /// GetOptionValueCalculationContextId.
            /// </summary>
            public void MergeOptionValueCalculationContextIds(IEnumerable<OptionValueCalculationContextId> optionValueCalculationContextIds) { }
            public void RemoveOptionValueCalculationContexts() { }

            public Guid GetOptionValueCalculationContextId(OptionValueCalculationContextId optionValueCalculationContextId)
            {

                Guid id;
                // First call for a key: create a Guid and store it; later calls for an equal key
                // return that stored Guid.
                if (!_ids.TryGetValue(optionValueCalculationContextId, out id))
                {
                    id = Guid.NewGuid();
                    _ids.Add(optionValueCalculationContextId, id);
                }
                return id;
            }

            /// <summary>
            /// No what-if parameters are supplied for any context.
            /// </summary>
            public WhatIfParameterData GetWhatIfParameterData(Guid optionPricingContextHolderId) => null;
        }
    }
}
