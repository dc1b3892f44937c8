/*
 * Runs host studies through the study factory and checks what reaches a study output and the curve
 * observers. SetUp builds a fresh fake host and fake data adapter for each test, and the factory
 * is built on both. The data tests each follow one path. A host study manager is wrapped by the
 * factory. The first output of its root study is subscribed, which opens one feed in the adapter's
 * expression subscriptions. A series pushed into that feed is then read back from the output. Each
 * manager is disposed by its using block.
 */
using System;
using System.Linq;
using AutomationLib;
using NUnit.Framework;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace StudyEngine.Tests
{
    /// <summary>
    /// The study engine (025) runs the host's studies: the study factory, handed the host's object
    /// factory and the market data adapter, wraps a host study manager, and each study output
    /// subscribes its expression and delivers the value to the monitor.
    /// </summary>
    [TestFixture]
    public class StudyEngineTests
    {
        /// <summary>
        /// Replaced in SetUp for every test, so feeds and host managers never carry over between
        /// tests.
        /// </summary>
        private FakeHost _host;
        private FakeCdpAdapter _cdp;
        private StudyFactory _factory;

        [SetUp]
        public void SetUp()
        {
            _host = new FakeHost();
            _cdp = new FakeCdpAdapter();
            _factory = new StudyFactory(_cdp, _host);
        }

        /// <summary>
        /// Subscribing is what registers the feed in the fake adapter, so the tests that take
        /// Values.Single() rely on this being the only subscription made.
        /// </summary>
        private IStudyOutput subscribedOutput(IStudyManager manager)
        {
            IStudyOutput output = manager.RootStudy.Curves[0].StudyOutputs[0];
            output.SubscribeForValue();
            return output;
        }

        [Test]
        public void HostStudyOutputDeliversItsExpressionValue()
        {
            var definition = _host.AddDefinition(Guid.NewGuid(), "Avg");
            // The key pushed to below contains the "EP" symbol, the "MA" study and the "Avg"
            // definition given here, so renaming any of them breaks that lookup.
            using (IStudyManager manager = _factory.CreateStudyManager(_host.CreateStudyManager("EP", definition, "MA")))
            {
                Assert.AreEqual("EP", manager.Symbol);
                IStudyOutput output = subscribedOutput(manager);
                int changes = 0;
                output.ValueChanged += (s, e) => ++changes;

                // A single push must raise ValueChanged exactly once.
                _cdp.Expressions.Subscriptions["EP|MA.Curve.Avg"].Push(new FakeSeries(4321.5));

                Assert.AreEqual("Avg", output.Name);
                Assert.AreEqual(ValueRequestState.Valid, output.ValueRequestState);
                Assert.AreEqual(4321.5, output.Value.Value.DecimalValue);
                Assert.AreEqual(1, changes);
            }
        }

        [Test]
        public void TwoValueSeriesGivesTheLastValueUnlessItIsMissing()
        {
            var definition = _host.AddDefinition(Guid.NewGuid(), "Avg");
            using (IStudyManager manager = _factory.CreateStudyManager(_host.CreateStudyManager("EP", definition, "MA")))
            {
                IStudyOutput output = subscribedOutput(manager);
                var feed = _cdp.Expressions.Subscriptions.Values.Single();

                // With values 10 and 11, the output takes the last one, 11.
                feed.Push(new FakeSeries(10.0, 11.0));
                Assert.AreEqual(11.0, output.Value.Value.DecimalValue);

                // When the last value is missing, the output falls back to the one before it, 10.
                feed.Push(new FakeSeries(10.0, null));
                Assert.AreEqual(10.0, output.Value.Value.DecimalValue);
            }
        }

        [Test]
        public void SuspendedCurveObserverReportsNoOutputCountChange()
        {
            var definition = _host.AddDefinition(Guid.NewGuid(), "Avg");
            var register = _factory.CreateStudyEngineObjectObserverRegister<IStudyCurve>();
            // Here the factory builds the host manager itself from the definition's GUID, so the
            // host event below is raised on the host's most recently created manager.
            var chart = _factory.CreateChartSpecification(new Guid(definition.GUID), _factory.CreateDefaultBarBuildSpecification(), "EP");
            using (IStudyManager manager = _factory.CreateStudyManager(chart, "EP", register))
            {
                int changes = 0;
                register.ObjectStateChanged += (s, e) => ++changes;
                // This curve's observer is suspended before the host reports a change, so no
                // ObjectStateChanged may follow.
                register.GetStudyEngineObjectObserver(manager.RootStudy.Curves[0]).SuspendUpdateNotification();

                // The event reaches the engine through the host curve's events handler, with an
                // empty argument.
                _host.StudyManagers.Last().StudyList[0].Curves[0].EventsHandler.OnEvent((int)_StudyEngineEventTypes.STUDY_OUTPUT_COUNT_CHANGED, string.Empty);

                Assert.AreEqual(0, changes);
            }
        }

        [Test]
        public void UnsubscribedOutputReleasesItsFeedAndHoldsNoValue()
        {
            var definition = _host.AddDefinition(Guid.NewGuid(), "Avg");
            using (IStudyManager manager = _factory.CreateStudyManager(_host.CreateStudyManager("EP", definition, "MA")))
            {
                IStudyOutput output = subscribedOutput(manager);
                var feed = _cdp.Expressions.Subscriptions.Values.Single();
                feed.Push(new FakeSeries(5.0));

                // Unsubscribing after a value has arrived must release the feed and also drop the
                // held value and state.
                output.UnsubscribeFromValue();

                Assert.IsTrue(feed.IsReleased);
                Assert.AreEqual(ValueRequestState.None, output.ValueRequestState);
                Assert.IsNull(output.Value);
            }
        }
    }
}
