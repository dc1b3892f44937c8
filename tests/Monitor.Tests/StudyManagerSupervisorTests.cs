/*
 * Builds a StudyManagerSupervisor over a StudyFactory, a chart specification for the Close bar
 * study on five-minute bars, and a SymbolTable whose symbols all share the chart's bar build
 * specification. Tests add a chart, then a symbol, and check how many study managers the
 * supervisor creates. Changes are processed on the UI message loop, so the first test pumps
 * messages until HasNonProcessedChanges clears before it inspects the computed study and the
 * expression subscriptions on the CDP adapter. TearDown disposes the supervisor after each test.
 */
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.StudyManagerSupervisor;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract;
using QUAREVIA.Monitor.Service.Components.MetricReporter;

namespace Monitor.Tests
{
    /// <summary>
    /// 106's study manager supervisor as the portfolio monitor's analytics controller drives it over
    /// the study engine (025, 089): a study manager per chart and symbol, built from the chart's
    /// template, whose outputs are computed on the symbol once the synchronization queue has run.
    /// </summary>
    [TestFixture]
    public class StudyManagerSupervisorTests
    {
        private StudyEngine.Tests.FakeCdpAdapter _cdp;
        private StudyFactory _studyFactory;
        private IChartSpecification _chartSpecification;
        private SymbolTable _symbols;
        private IStudyManagerSupervisor _supervisor;

        [SetUp]
        public void SetUp()
        {
            var host = new StudyEngine.Tests.FakeHost();
            // The host knows one study definition, the bar study with a Close output, and the
            // chart specification below is built from it.
            host.AddDefinition(StudyTypeId.BarStudyTypeId, "Close");
            _cdp = new StudyEngine.Tests.FakeCdpAdapter();
            _studyFactory = new StudyFactory(_cdp, host);
            var timeSeriesSpecification = new TimeSeriesSpecification
            {
                TimeInterval = TimeInterval.Minutely(5),
                Continuation = Continuation.NoContinuation(),
                RecalculationMode = RecalculationMode.EveryTick(),
            };
            IBarBuildSpecification barBuildSpecification = _studyFactory.CreateBarBuildSpecification(timeSeriesSpecification);
            _chartSpecification = _studyFactory.CreateChartSpecification(StudyTypeId.BarStudyTypeId, barBuildSpecification, "EP");
            // Uses the same bar build specification as the chart, so every symbol's bars match the
            // chart template.
            _symbols = new SymbolTable { DefaultBarBuildSpecification = barBuildSpecification };
            // MetricLog discards every report, so metrics have no effect on the tests.
            _supervisor = new StudyManagerSupervisor(_studyFactory, _chartSpecification, "EP", false,
                _studyFactory.CreateStudyEngineObjectObserverRegister<IStudyCurve>(), _symbols,
                new MonitorMetricReporter(new MetricLog(), "PortfolioMonitor"));
        }

        [TearDown]
        public void TearDown()
        {
            _supervisor.Dispose();
        }

        [Test]
        public void ResolvedSymbol_GetsAStudyManagerComputedOnIt()
        {
            ChartId chartId = _supervisor.AddChart(_chartSpecification, true);
            SymbolId symbolId = _symbols.Add("NQ", ResolveState.Resolved);

            // Adding a resolved symbol to a chart gives one study manager for that chart and
            // symbol, with its synchronization still queued.
            _supervisor.AddSymbol(symbolId);

            Assert.AreEqual(1, _supervisor.StudyManagersCount);
            var manager = (IDelayedSynchronizationStudyManager)_supervisor.GetStudyManager(chartId, symbolId);
            Assert.AreEqual("NQ", manager.Symbol);
            Assert.IsTrue(_supervisor.HasNonProcessedChanges);

            // The synchronization queue runs on the UI timer.
            var watch = Stopwatch.StartNew();
            // Pumps messages in 20 ms steps for at most five seconds; the assertion after the loop
            // fails if the queue has not emptied by then.
            while (_supervisor.HasNonProcessedChanges && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }

            Assert.IsFalse(_supervisor.HasNonProcessedChanges);
            // Only after the queue has run does the delayed manager hold its underlying study
            // manager.
            Assert.IsNotNull(manager.SubjacentStudyManager);
            IStudyOutput output = manager.RootStudy.Curves[0].StudyOutputs[0];
            output.SubscribeForValue();
            // Subscribing the first output of the root study's first curve is expected to add an
            // expression subscription whose key begins with "NQ|". The keys are joined, so the
            // check sees the first one.
            StringAssert.StartsWith("NQ|", string.Join(",", _cdp.Expressions.Subscriptions.Keys));
        }

        [Test]
        public void UnresolvedSymbol_GetsNoStudyManagerInMultiInstrumentMode()
        {
            ChartId chartId = _supervisor.AddChart(_chartSpecification, true);
            SymbolId symbolId = _symbols.Add("XX", ResolveState.Unresolved);

            // The unresolved symbol is skipped, which leaves StudyManagersCount at zero.
            _supervisor.AddSymbol(symbolId);

            Assert.AreEqual(0, _supervisor.StudyManagersCount);
        }

        /// <summary>
        /// A reporter whose Report does nothing.
        /// </summary>
        private sealed class MetricLog : QUAREVIA.Framework.Service.MetricsContract.IMetricReporter
        {
            public void Report(string category, string action, string label)
            {
            }
        }
    }
}
