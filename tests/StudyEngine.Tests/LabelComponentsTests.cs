/*
 * Tests label outputs that LabelUtility builds over an AggregatingLabelProvider wrapping the fake
 * label feed. They check the delivered values, the request states, that outputs share one feed
 * subscription, and what unsubscribing does. They also cover the grouped trade volume output,
 * which reads the fake feed directly, and the option price status conversion. SetUp gives each
 * test fresh fakes. A test sets field values in FakeLabelProvider.Values before subscribing, then
 * reads the recorded Requests to count or inspect subscriptions.
 */
using System;
using System.Linq;
using NUnit.Framework;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider;
using QUAREVIA.Market.Service.LabelComponents.GroupedTradeVolume;

namespace StudyEngine.Tests
{
    /// <summary>
    /// The label components (041), as the label supervisor drives them: outputs of quote fields built
    /// over an aggregating label provider, which shares one market data subscription per symbol.
    /// </summary>
    [TestFixture]
    public class LabelComponentsTests
    {
        /// <summary>
        /// One random context id shared by every output this fixture creates.
        /// </summary>
        private static readonly Guid OptionContextId = Guid.NewGuid();
        private FakeCdpAdapter _cdp;
        private AggregatingLabelProvider _labelProvider;

        [SetUp]
        public void SetUp()
        {
            _cdp = new FakeCdpAdapter();
            // Rebuilt for each test, so Requests starts empty.
            _labelProvider = new AggregatingLabelProvider(_cdp.LabelProvider);
        }

        private ISubscribableValueOutput<double> createPriceOutput(string label)
        {
            var specification = new LabelSpecification(label, label, label, string.Empty, LabelOutputType.Double,
                false, false, false, false, false, LabelClass.Price, false);
            // The cast throws InvalidCastException if LabelUtility returns any other kind of
            // output for a Double specification.
            return (ISubscribableValueOutput<double>)LabelUtility.CreateLabelOutput(
                _labelProvider, _cdp.ScaleProvider, null, OptionContextId, "EP", label, specification);
        }

        [Test]
        public void PriceLabelOutputDeliversTheFieldValue()
        {
            _cdp.Labels.Values["LAST"] = 4321.46;
            var output = createPriceOutput("LAST");

            output.Subscribe();

            Assert.AreEqual(ValueRequestState.Ready, output.State);
            Assert.AreEqual(4321.46, output.Value.Value);
            // The formatted text depends on the default ScaleData of the fake scale provider.
            Assert.AreEqual("4321.5", output.Value.FormattedValue);
        }

        [Test]
        public void FieldWithoutValueIsInProgressUntilTheRequestCompletes()
        {
            _cdp.Labels.Values["LAST"] = null;
            // A null value in an incomplete row must leave the output InProgress rather than
            // Ready.
            _cdp.Labels.IsCompleted = false;
            var output = createPriceOutput("LAST");

            output.Subscribe();

            Assert.AreEqual(ValueRequestState.InProgress, output.State);
        }

        [Test]
        public void OutputsOfOneSymbolShareOneSubscription()
        {
            _cdp.Labels.Values["LAST"] = 10.0;
            _cdp.Labels.Values["HIGH"] = 12.0;
            var last = createPriceOutput("LAST");
            var high = createPriceOutput("HIGH");

            last.Subscribe();
            high.Subscribe();

            // Last() checks the most recent request, which must cover both fields; Distinct
            // ignores repeated labels.
            CollectionAssert.AreEquivalent(new[] { "LAST", "HIGH" }, _cdp.Labels.Requests.Last().Select(l => l.Label).Distinct());
            Assert.AreEqual(10.0, last.Value.Value);
            Assert.AreEqual(12.0, high.Value.Value);
        }

        [Test]
        public void OutputsOfOneLabelShareOneSubscription()
        {
            _cdp.Labels.Values["LAST"] = 10.0;
            var first = createPriceOutput("LAST");
            var second = createPriceOutput("LAST");

            first.Subscribe();
            second.Subscribe();

            // The second output must reuse the first's feed subscription rather than adding a
            // request.
            Assert.AreEqual(1, _cdp.Labels.Requests.Count);
            Assert.AreEqual(10.0, second.Value.Value);
        }

        [Test]
        public void GroupedVolumeCountsFromTheEndOfTheLastGroup()
        {
            // Built over the fake label provider itself, not the aggregator.
            var output = new GroupedTradeVolumeOutput(_cdp.Labels, _cdp.ScaleProvider, "EP");
            // This row is sent to the output's subscription immediately when it subscribes.
            pushVolume(1000m, traded: false);
            output.Subscribe();

            pushVolume(1100m, traded: true);
            // Trading stops with the group's last trade.
            pushVolume(1200m, traded: false);
            pushVolume(1250m, traded: true);

            // 50 is 1250 minus 1200, the volume of the untraded row after the group's last trade;
            // the 1000 and 1100 rows do not count.
            Assert.AreEqual(50m, output.Value.Value.Volume);
        }

        private void pushVolume(decimal volume, bool traded)
        {
            // Each call replaces both fields and sends a row to every subscription on the fake.
            _cdp.Labels.Values["T_CVol"] = volume;
            _cdp.Labels.Values["TradeStatus"] = traded ? 1.0 : 0.0;
            _cdp.Labels.Push();
        }

        [Test]
        public void UnsubscribedOutputIsNotSubscribed()
        {
            _cdp.Labels.Values["LAST"] = 10.0;
            var output = createPriceOutput("LAST");
            output.Subscribe();

            output.Unsubscribe();

            Assert.AreEqual(ValueRequestState.NotSubscribed, output.State);
            Assert.IsNull(output.Value);
        }

        [Test]
        public void OptionPriceStatusUpWinsOverDownAndDownOverEven()
        {
            // Flag values named by the status each assertion expects them to produce.
            const int netUp = 0x2000, netDown = 0x4000, netEven = 0x8000, stale = 0x400;

            Assert.AreEqual(NetChangeType.Positive, LabelUtility.ConvertCdpOptionPriceStatus(netUp | netDown | netEven).NetChangeType);
            Assert.AreEqual(NetChangeType.Negative, LabelUtility.ConvertCdpOptionPriceStatus(netDown | netEven).NetChangeType);
            Assert.AreEqual(NetChangeType.Flat, LabelUtility.ConvertCdpOptionPriceStatus(netEven).NetChangeType);
            var status = LabelUtility.ConvertCdpOptionPriceStatus(stale);
            Assert.AreEqual(NetChangeType.None, status.NetChangeType);
            Assert.IsTrue(status.IsStale);
            // A null status maps to the shared Empty instance.
            Assert.AreSame(OptionPriceStatusData.Empty, LabelUtility.ConvertCdpOptionPriceStatus(null));
        }
    }
}
