/*
 * Builds a label supervisor over fake column metadata, the fake CDP adapter, a zero-offset time
 * zone, a symbol table and a metric log, then checks which outputs exist per symbol and label and
 * what they deliver. SetUp registers CDP label names for the price, net-change and volume types by
 * quote mode, and gives three of them values that the fake by-data subscriptions push at once. The
 * tests vary the order of calls: whether metadata is ready before or after labels are added,
 * whether a symbol is resolved when added, and whether the labels come from a serialized
 * supervisor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Framework.Service.MetricsContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.LabelSupervisor;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.Components.MetricReporter;

namespace Monitor.Tests
{
    /// <summary>
    /// 012's label supervisor as the portfolio monitor's label controller drives it: labels chosen
    /// from the column metadata, outputs per resolved symbol over the label components (041) and the
    /// CDP label feed, the metric of each added label reported through 010's reporter.
    /// </summary>
    [TestFixture]
    public class LabelSupervisorTests
    {
        /// <summary>
        /// Built from a name rather than a predefined id; in these tests its output waits for the
        /// metadata, while the price label gets one at once.
        /// </summary>
        private static readonly ColumnTypeId VolumeLabel = ColumnTypeId.CreateDataLabelId("Volume");

        private FakeCdpAdapter _cdp;
        private ColumnMetaData _metaData;
        private SymbolTable _symbols;
        private MetricLog _metrics;

        [SetUp]
        public void SetUp()
        {
            _cdp = new FakeCdpAdapter();
            _metaData = new ColumnMetaData();
            _symbols = new SymbolTable();
            _metrics = new MetricLog();

            _metaData.Add(ColumnTypeId.PRICE_LABEL_TYPE_ID, QuoteMode.Quote, "LASTQUOTE");
            _metaData.Add(ColumnTypeId.PRICE_LABEL_TYPE_ID, QuoteMode.Trade, "LASTTRADE");
            _metaData.Add(ColumnTypeId.PRICE_NC_LABEL_TYPE_ID, QuoteMode.Quote, "NETQUOTE");
            _metaData.Add(ColumnTypeId.PRICE_NC_LABEL_TYPE_ID, QuoteMode.Trade, "NETTRADE");
            _metaData.Add(VolumeLabel, QuoteMode.Quote, "VOL");
            // Only these three labels get values; NETQUOTE and NETTRADE have none, so a by-data
            // subscription for them would throw in the fake.
            _cdp.Labels.Values["LASTQUOTE"] = 4321.25;
            _cdp.Labels.Values["LASTTRADE"] = 4321.5;
            _cdp.Labels.Values["VOL"] = 1200.0;
        }

        /// <summary>
        /// Each call makes a new supervisor with a new Guid over this test's shared fakes, which is
        /// how the restore test gets a second instance.
        /// </summary>
        private LabelSupervisor createSupervisor()
        {
            return LabelSupervisor.Create(_cdp.LabelProvider, _cdp.ScaleProvider, new TimeZone(), _symbols, _metaData,
                new PortfolioMonitorMetricReporter(_metrics, "PortfolioMonitor"), Guid.NewGuid());
        }

        [Test]
        public void LabelOfAResolvedSymbol_DeliversTheFieldValue()
        {
            // Ready before the supervisor is created, so the volume label gets its output as soon
            // as it is added.
            _metaData.IsMetaDataReady = true;
            LabelSupervisor supervisor = createSupervisor();
            // The quote-mode and removal tests skip this call and still get outputs for the price
            // label.
            supervisor.SetLabelsEnablement(true);
            SymbolId symbolId = _symbols.Add("EP", ResolveState.Resolved);
            supervisor.AddSymbol(symbolId);

            LabelId labelId = supervisor.AddLabel(VolumeLabel);
            ISubscribableValueOutput<double> output = supervisor.GetLabelOutput<double>(symbolId, labelId);
            // After Subscribe the output is already Ready, because the fake by-data subscription
            // pushes VOL's current value, 1200.0, as it is created.
            output.Subscribe();

            Assert.AreEqual(ValueRequestState.Ready, output.State);
            Assert.AreEqual(1200.0, output.Value.Value);
            Assert.AreEqual("Volume", supervisor.GetLabelSpecification(labelId).Name);
            // The reporter's category, action and label reach MetricLog joined by '|', with the
            // label's name last.
            CollectionAssert.Contains(_metrics.Reports, "Labels|AddToPortfolioMonitor|Volume");
        }

        [Test]
        public void OptionalLabel_GetsItsOutputOnlyWhenMetadataIsReady()
        {
            // Metadata is not ready here: the price label gets an output at once, the volume label
            // does not.
            LabelSupervisor supervisor = createSupervisor();
            supervisor.SetLabelsEnablement(true);
            SymbolId symbolId = _symbols.Add("EP", ResolveState.Resolved);
            supervisor.AddSymbol(symbolId);
            LabelId priceId = supervisor.AddLabel(ColumnTypeId.PRICE_LABEL_TYPE_ID);
            LabelId volumeId = supervisor.AddLabel(VolumeLabel);
            int changes = 0;
            // Counts collection changes from this point on, so only what follows the ready event
            // is counted.
            supervisor.LabelSpecificationCollectionChanged += (sender, e) => changes++;

            Assert.IsNotNull(supervisor.GetLabelOutput<double>(symbolId, priceId));
            Assert.IsNull(supervisor.GetLabelOutput<double>(symbolId, volumeId));

            // The flag is set before the event is raised, so a handler that reads IsMetaDataReady
            // sees true; the test expects exactly one collection change from it.
            _metaData.IsMetaDataReady = true;
            _metaData.RaiseReady();

            Assert.AreEqual(1, changes);
            ISubscribableValueOutput<double> output = supervisor.GetLabelOutput<double>(symbolId, volumeId);
            output.Subscribe();
            Assert.AreEqual(1200.0, output.Value.Value);
        }

        [Test]
        public void UnresolvedSymbol_GetsOutputsOnceReplacedResolved()
        {
            _metaData.IsMetaDataReady = true;
            LabelSupervisor supervisor = createSupervisor();
            // The label is added before any symbol, and the symbol that follows is still
            // InProgress, so no output is built for it.
            LabelId priceId = supervisor.AddLabel(ColumnTypeId.PRICE_LABEL_TYPE_ID);
            SymbolId symbolId = _symbols.Add("EP", ResolveState.InProgress);
            supervisor.AddSymbol(symbolId);

            Assert.IsNull(supervisor.GetLabelOutput<double>(symbolId, priceId));

            // The table marks the symbol resolved first, then ReplaceSymbol is called with the
            // same id; after that the output exists.
            _symbols.Resolve(symbolId);
            supervisor.ReplaceSymbol(symbolId);

            Assert.IsNotNull(supervisor.GetLabelOutput<double>(symbolId, priceId));
        }

        [Test]
        public void QuoteModeChange_RebindsThePriceLabelToTheModesField()
        {
            _metaData.IsMetaDataReady = true;
            LabelSupervisor supervisor = createSupervisor();
            SymbolId symbolId = _symbols.Add("EP", ResolveState.Resolved);
            supervisor.AddSymbol(symbolId);
            LabelId priceId = supervisor.AddLabel(ColumnTypeId.PRICE_LABEL_TYPE_ID);
            ISubscribableValueOutput<double> output = supervisor.GetLabelOutput<double>(symbolId, priceId);
            output.Subscribe();
            // 4321.25 is the LASTQUOTE value, so the supervisor starts in quote mode.
            Assert.AreEqual(4321.25, output.Value.Value);

            // Switching to Trade finds the Trade entry, LASTTRADE, and subscribes again by data;
            // the same output object then shows 4321.5.
            supervisor.SetQuoteMode(QuoteMode.Trade);

            Assert.AreEqual(4321.5, output.Value.Value);
            CollectionAssert.Contains(_cdp.Labels.DataRequests.Last(), "LASTTRADE");
        }

        [Test]
        public void RemovedSymbol_ReleasesItsLabelSubscriptions()
        {
            _metaData.IsMetaDataReady = true;
            LabelSupervisor supervisor = createSupervisor();
            SymbolId symbolId = _symbols.Add("EP", ResolveState.Resolved);
            supervisor.AddSymbol(symbolId);
            LabelId priceId = supervisor.AddLabel(ColumnTypeId.PRICE_LABEL_TYPE_ID);
            ISubscribableValueOutput<double> output = supervisor.GetLabelOutput<double>(symbolId, priceId);
            output.Subscribe();

            // Removing the symbol drops the subscription behind the output, which goes back to
            // NotSubscribed.
            supervisor.RemoveSymbol(symbolId);

            Assert.AreEqual(ValueRequestState.NotSubscribed, output.State);
        }

        [Test]
        public void SavedLabels_AreRestoredWithTheirOutputs()
        {
            _metaData.IsMetaDataReady = true;
            LabelSupervisor saved = createSupervisor();
            LabelId labelId = saved.AddLabel(VolumeLabel);
            var writer = new BitWriter();
            // Serialized with one label and no symbols; the symbol is only added to the restored
            // supervisor.
            saved.Serialize(writer);

            LabelSupervisor restored = createSupervisor();
            restored.SetLabelsEnablement(true);
            SymbolId symbolId = _symbols.Add("EP", ResolveState.Resolved);
            // Deserialized before the symbol is added, so AddSymbol builds outputs for the
            // restored label, which keeps its id and type.
            restored.Deserialize(new BitReader(writer.Bytes));
            restored.AddSymbol(symbolId);

            CollectionAssert.AreEqual(new[] { labelId }, restored.GetLabelIds());
            Assert.AreEqual(VolumeLabel, restored.GetLabelTypeId(labelId));
            ISubscribableValueOutput<double> output = restored.GetLabelOutput<double>(symbolId, labelId);
            output.Subscribe();
            Assert.AreEqual(1200.0, output.Value.Value);
        }

        /// <summary>Column metadata: one label per label type and quote mode.</summary>
        private sealed class ColumnMetaData : IColumnMetaDataProvider
        {
            /// <summary>
            /// Keyed by label type and quote mode; Add with a pair already present replaces the
            /// earlier entry.
            /// </summary>
            private readonly Dictionary<Tuple<ColumnTypeId, QuoteMode>, LabelData> _labels = new Dictionary<Tuple<ColumnTypeId, QuoteMode>, LabelData>();

            public event EventHandler<EventArgs> IsMetaDataReadyChanged;

            public bool IsMetaDataReady { get; set; }

            /// <summary>
            /// Members these tests don't need throw NotSupportedException, so any call to them
            /// fails the test.
            /// </summary>
            public IEnumerable<ColumnCategory> Categories => throw new NotSupportedException();

            public void Add(ColumnTypeId typeId, QuoteMode quoteMode, string cdpLabelTypeId)
            {
                // The column key as a string fills all four name fields, which is why the
                // specification name reads Volume.
                string name = typeId.GetColumnKey<string>();
                _labels[Tuple.Create(typeId, quoteMode)] = new LabelData(cdpLabelTypeId, name, name, name, name, LabelDataType.Double,
                    false, false, false, false, LabelClass.InfoClass0, false, string.Empty, LabelConsumerClass.Monitor);
            }

            public void RaiseReady() => IsMetaDataReadyChanged?.Invoke(this, EventArgs.Empty);

            /// <summary>
            /// Example: the volume type has only a Quote entry, so a Trade lookup returns VOL; a
            /// type with no Quote entry at all throws KeyNotFoundException.
            /// </summary>
            public LabelData GetLabelData(ColumnTypeId typeId, QuoteMode quoteMode)
            {
                LabelData data;
                // A label without data of its own for a mode takes its quote-mode data.
                return _labels.TryGetValue(Tuple.Create(typeId, quoteMode), out data) ? data : _labels[Tuple.Create(typeId, QuoteMode.Quote)];
            }

            /// <summary>
            /// Unlike its neighbours it returns null instead of throwing.
            /// </summary>
            public RawColumnData GetRawColumnData(ColumnTypeId typeId) => null;
            public TradingEntityData GetTradingEntityData(ColumnTypeId typeId) => throw new NotSupportedException();
            public UserValueEntityData GetUserValueEntityData(ColumnTypeId typeId) => throw new NotSupportedException();
        }

        private sealed class MetricLog : IMetricReporter
        {
            public readonly List<string> Reports = new List<string>();

            /// <summary>
            /// Joins the three parts with '|', the format the first test searches for.
            /// </summary>
            public void Report(string category, string action, string label) => Reports.Add(category + "|" + action + "|" + label);
        }

        private sealed class TimeZone : ITimeZoneManager
        {
            /// <summary>
            /// A zero offset, so no time zone shift applies.
            /// </summary>
            public TimeSpan GetTimeZoneOffset() => TimeSpan.Zero;
        }
    }
}
