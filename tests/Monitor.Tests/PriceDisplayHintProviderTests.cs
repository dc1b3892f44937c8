/*
 * Drives PriceDisplayHintProvider through _cdp: each test subscribes one symbol, reads the label
 * request the provider opened on the adapter, pushes a row of values into it and checks the hint
 * the observer then holds. SetUp fixes trade quote mode and day high/low mode. Tests change modes
 * either before subscribing, which shapes the first request, or after, which must release the live
 * request and open a new one. Pushed rows are positional, so their values line up with the label
 * list the same test asserts.
 */
using System.Linq;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.Components.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;

namespace Monitor.Tests
{
    /// <summary>
    /// 010's price display hint provider over the CDP label feed, as the monitor's price cells and
    /// thermometer use it: one hint per symbol, built from the quote labels the modes ask for.
    /// </summary>
    [TestFixture]
    public class PriceDisplayHintProviderTests
    {
        private FakeCdpAdapter _cdp;
        private PriceDisplayHintProvider _provider;
        private SymbolSpecification _symbol;

        [SetUp]
        public void SetUp()
        {
            _cdp = new FakeCdpAdapter();
            _provider = new PriceDisplayHintProvider(_cdp);
            // Modes are set before any Subscribe, so the first request of every test starts from
            // trade quotes and day highs and lows unless the test changes them.
            _provider.SetQuoteMode(QuoteMode.Trade);
            _provider.SetHighLowMode(HighLowMode.Day);
            _symbol = SymbolSpecification.CreateInState("EP", ResolveState.Resolved, null, null, 0, false);
        }

        [Test]
        public void TradeQuotesOfTheSymbol_BecomeItsHint()
        {
            IObserver<PriceDisplayHint> observer = _provider.Subscribe(_symbol);
            // The first quotes change the state (with the value), not only the value.
            int changes = 0;
            observer.StateChanged += (sender, e) => changes++;

            // Single fails if the subscription opened no request or more than one.
            LabelRequest request = _cdp.Labels.Requests.Single();
            Assert.AreEqual(_symbol.AoExpressionId, request.Symbol);
            // The pushed rows below follow this order: the first value gives the net change sign,
            // the third and fourth the new-high and new-low flags of the tick range, and the fifth
            // and sixth High and Low.
            CollectionAssert.AreEqual(new[] { "NetLastTradeToday", "BATE", "RecentHighForDay", "RecentLowForDay", "HIgh", "LOw" }, request.Labels);
            Assert.AreEqual(ObserverStatus.Pending, observer.GetState().Status);

            // Net change -1.5 gives Negative, and new-high flag 1 with new-low flag 0 gives
            // TickRange.NewHigh.
            request.Push(new object[] { -1.5, (byte)0, (short)1, (short)0, 4330.0, 4290.0 });

            Assert.AreEqual(ObserverStatus.Available, observer.GetState().Status);
            PriceDisplayHint hint = observer.GetLast();
            Assert.AreEqual(NetChangeType.Negative, hint.NetChangeType);
            Assert.AreEqual(TickRange.NewHigh, hint.TickRange);
            Assert.AreEqual(4330.0, hint.High);
            Assert.AreEqual(4290.0, hint.Low);
            Assert.AreEqual(TradeSide.Undefined, hint.AggressiveTradeSide);
            // The whole push counts as a single state change, seen by the StateChanged handler
            // attached before it.
            Assert.AreEqual(1, changes);
        }

        [Test]
        public void SessionMode_AsksForQuotesOfTheCurrentSessionOnly()
        {
            // Set before Subscribe, so the first request asks only for the session number, and the
            // quote labels wait for its value.
            _provider.SetHighLowMode(HighLowMode.Session);
            IObserver<PriceDisplayHint> observer = _provider.Subscribe(_symbol);

            LabelRequest session = _cdp.Labels.Requests.Single();
            CollectionAssert.AreEqual(new[] { "sessionnumber" }, session.Labels);
            Assert.AreEqual(ObserverStatus.Pending, observer.GetState().Status);

            // Pushing session 7 makes the provider open the quote request, parameterised with that
            // session.
            session.Push(new object[] { 7 });

            LabelRequest quotes = _cdp.Labels.Requests.Last();
            Assert.AreEqual(2, _cdp.Labels.Requests.Count);
            Assert.AreEqual(7, quotes.Parameters.SessionNumber);
            // Labels after the first four sit in the high and low slots, and here they are the
            // session labels instead of the day ones.
            CollectionAssert.AreEqual(new[] { "T_High", "T_Low" }, quotes.Labels.Skip(4));

            // A new session number releases the quote request for session 7 and opens one for
            // session 8, so the hint follows the latest session the feed reports.
            session.Push(new object[] { 8 });

            Assert.IsTrue(quotes.IsReleased());
            Assert.AreEqual(8, _cdp.Labels.Requests.Last().Parameters.SessionNumber);
        }

        [Test]
        public void QuoteModeChange_ResubscribesTheLiveHintToQuoteLabels()
        {
            IObserver<PriceDisplayHint> observer = _provider.Subscribe(_symbol);
            LabelRequest trade = _cdp.Labels.Requests.Single();
            trade.Push(new object[] { 2.0, (byte)0, (short)0, (short)0, 4330.0, 4290.0 });

            // Changing the mode after subscribing acts on the live observer: the trade request is
            // released, a quote request is opened and the observer drops back to Pending until
            // that request is pushed.
            _provider.SetQuoteMode(QuoteMode.Quote);

            Assert.IsTrue(trade.IsReleased());
            LabelRequest quote = _cdp.Labels.Requests.Last();
            Assert.AreEqual("NetChange", quote.Labels[0]);
            Assert.AreEqual(ObserverStatus.Pending, observer.GetState().Status);

            quote.Push(new object[] { 0.0, (byte)0, (short)0, (short)1, 4330.0, 4290.0 });

            // Net change 0.0 gives Flat, and new-low flag 1 gives TickRange.NewLow.
            Assert.AreEqual(NetChangeType.Flat, observer.GetLast().NetChangeType);
            Assert.AreEqual(TickRange.NewLow, observer.GetLast().TickRange);
        }

        [Test]
        public void AggressiveTradeSide_IsReadFromTheSalesConditionAfterHighAndLow()
        {
            // Set before Subscribe, so the request gets a seventh label after high and low.
            _provider.SetAggressiveTradeSideRequired(true);
            IObserver<PriceDisplayHint> observer = _provider.Subscribe(_symbol);
            LabelRequest request = _cdp.Labels.Requests.Single();

            Assert.AreEqual("LastTradeSalesConditionCode", request.Labels[6]);
            // Net change 1.0 gives Positive, the code 22 in the seventh slot is expected to give
            // Sell, and with both flags at 0 no tick range is set.
            request.Push(new object[] { 1.0, (byte)0, (short)0, (short)0, 4330.0, 4290.0, 22 });

            Assert.AreEqual(TradeSide.Sell, observer.GetLast().AggressiveTradeSide);
            Assert.AreEqual(NetChangeType.Positive, observer.GetLast().NetChangeType);
            Assert.IsNull(observer.GetLast().TickRange);
        }
    }
}
