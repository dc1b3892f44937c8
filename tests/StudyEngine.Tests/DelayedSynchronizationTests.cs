/*
 * Tests check that a manager made by the delayed-synchronization factory first shows the
 * template's studies, then gets an underlying manager of its own on its symbol when the queue
 * processes it. SetUp builds a fake host and data adapter, a study factory over them, a 5-minute
 * bar chart specification, a template manager on "EP" whose root study is tagged, and a queue that
 * builds through the same factory. TearDown disposes the queue and the template. Tests that
 * dispose their managers do so themselves. Data subscriptions reach the fake adapter keyed by
 * expression text.
 */
using System;
using System.Linq;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace StudyEngine.Tests
{
    /// <summary>
    /// The delayed synchronization engine (089), as the TCA manager drives it: a study manager for a
    /// new symbol shows the template's studies at once, and the synchronization queue later builds the
    /// manager computed on the symbol and switches to it.
    /// </summary>
    [TestFixture]
    public class DelayedSynchronizationTests
    {
        /// <summary>
        /// The fake adapter records subscriptions, which tests inspect and push values into.
        /// </summary>
        private FakeCdpAdapter _cdp;
        private StudyFactory _studyFactory;
        private IDelayedSynchronizationStudyManagerFactory _factory;
        private IChartSpecification _chartSpecification;
        private IStudyManager _template;
        private StudyManagerSynchronizationQueue _queue;

        [SetUp]
        public void SetUp()
        {
            var host = new FakeHost();
            // The host knows a single definition: the bar study, with "Close".
            host.AddDefinition(StudyTypeId.BarStudyTypeId, "Close");
            _cdp = new FakeCdpAdapter();
            _studyFactory = new StudyFactory(_cdp, host);
            // The factory and the template share one observer register.
            var register = _studyFactory.CreateStudyEngineObjectObserverRegister<IStudyCurve>();
            _factory = new DelayedSynchronizationStudyManagerFactory(_studyFactory, register);

            var timeSeriesSpecification = new TimeSeriesSpecification
            {
                TimeInterval = TimeInterval.Minutely(5),
                Continuation = Continuation.NoContinuation(),
                RecalculationMode = RecalculationMode.EveryTick(),
            };
            var barBuildSpecification = _studyFactory.CreateBarBuildSpecification(timeSeriesSpecification);
            _chartSpecification = _studyFactory.CreateChartSpecification(StudyTypeId.BarStudyTypeId, barBuildSpecification, "EP");
            // The tag set on the template's root study lets tests tell a wrapper that still shows
            // the template's studies.
            _template = _studyFactory.CreateStudyManager(_chartSpecification, "EP", register);
            _template.RootStudy.Tag = "ROOT_STUDY";
            // The queue builds underlying managers through the same delayed-synchronization
            // factory.
            _queue = new StudyManagerSynchronizationQueue(60000, _factory);
        }

        [TearDown]
        public void TearDown()
        {
            _queue.Dispose();
            _template.Dispose();
        }

        [Test]
        public void NewSymbolShowsTemplateStudiesUntilTheQueueSwitchesToItsOwn()
        {
            var manager = (IDelayedSynchronizationStudyManager)_factory.CreateStudyManager(_template, _chartSpecification, "NQ");
            _queue.Add(manager);

            Assert.AreEqual("NQ", manager.Symbol);
            // Until the queue processes it, the wrapper has no manager of its own. Its root study
            // is the template's, as the tag shows.
            Assert.IsNull(manager.SubjacentStudyManager);
            Assert.AreEqual("ROOT_STUDY", manager.RootStudy.Tag);

            // ProcessAll empties the queue and gives each queued wrapper its underlying manager.
            _queue.ProcessAll();

            Assert.IsTrue(_queue.IsEmpty);
            Assert.IsNotNull(manager.SubjacentStudyManager);
            Assert.AreEqual("NQ", manager.SubjacentStudyManager.Symbol);
            IStudyOutput output = manager.RootStudy.Curves[0].StudyOutputs[0];
            output.SubscribeForValue();
            // After subscribing, the subscription key starts with "NQ|", so the data is requested
            // for the wrapper's symbol, not the template's "EP".
            StringAssert.StartsWith("NQ|", string.Join(",", _cdp.Expressions.Subscriptions.Keys));
            manager.Dispose();
        }

        [Test]
        public void OutputSubscribedAfterTheSwitchForwardsValueChanges()
        {
            var manager = (IDelayedSynchronizationStudyManager)_factory.CreateStudyManager(_template, _chartSpecification, "NQ");
            _queue.Add(manager);
            _queue.ProcessAll();
            IStudyOutput output = manager.RootStudy.Curves[0].StudyOutputs[0];
            int changes = 0;
            // The handler is attached before subscribing, so the first pushed value is counted.
            output.ValueChanged += (s, e) => ++changes;

            output.SubscribeForValue();
            // The single recorded subscription receives one value, which must raise exactly one
            // ValueChanged carrying 4321.5.
            _cdp.Expressions.Subscriptions.Values.Single().Push(new FakeSeries(4321.5));

            Assert.AreEqual(1, changes);
            Assert.AreEqual(4321.5, output.Value.Value.DecimalValue);
            manager.Dispose();
        }

        [Test]
        public void ManagerProcessedOutOfTurnLeavesTheQueue()
        {
            var first = _factory.CreateStudyManager(_template, _chartSpecification, "NQ");
            var second = _factory.CreateStudyManager(_template, _chartSpecification, "ES");
            _queue.Add(first);
            _queue.Add(second);
            _queue.Add(first);
            // Adding first a second time leaves the count at 2, so the queue holds a manager at
            // most once.
            Assert.AreEqual(2, _queue.Count);

            // Processing second ahead of its turn builds its manager and removes it from the
            // queue. First stays queued and unprocessed.
            _queue.Process(second);

            Assert.AreEqual(1, _queue.Count);
            Assert.IsTrue(_queue.Contains(first));
            Assert.IsNotNull(((IDelayedSynchronizationStudyManager)second).SubjacentStudyManager);
            Assert.IsNull(((IDelayedSynchronizationStudyManager)first).SubjacentStudyManager);
        }

        [Test]
        public void WrapperCannotWrapAWrapper()
        {
            var first = (IDelayedSynchronizationStudyManager)_factory.CreateStudyManager(_template, _chartSpecification, "NQ");
            var second = _factory.CreateStudyManager(_template, _chartSpecification, "ES");

            // Assigning another wrapper as the underlying manager must throw, so wrappers never
            // nest.
            Assert.That(() => first.SubjacentStudyManager = second, Throws.Exception);
        }
    }
}
