/*
 * Exercises the market model's quote, working-order and orders-position types through their public
 * calls and checks the results with NUnit assertions. The quote tests call Compare on the old
 * quote before ApplyQuoteData, so the reported flags describe the difference from the old values.
 * The working-order tests move the current price with SetCurrentPrice and read back State. The
 * position tests build tooltips, summaries and comparisons from OrdersPositionData. Each test
 * builds its own objects, and NL is the only shared value.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace Contracts.Tests
{
    /// <summary>
    /// The spread matrix contract (121): quotes merged from partial updates, working orders at the
    /// current price and the orders position shown in a cell's tooltip.
    /// </summary>
    [TestFixture]
    public class SpreadMatrixContractTests
    {
        /// <summary>
        /// Line break used to build multi-line position text; the tooltip test expects BuildToolTip
        /// to split on it.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        #region Quotes

        [Test]
        public void PartialQuoteUpdateKeepsWhatItDoesNotGiveAndReportsWhatChanged()
        {
            // Bid at 99.5 with volumes 10, 6 and 4, ask at 100 with 7, 7 and 0, and a traded
            // volume of 1500.
            var quote = new QuoteData(new PriceVolumePair(99.5, 10, 6, 4), new PriceVolumePair(100, 7, 7, 0), 1500);
            // The update gives only a bid price and a traded volume of 1510. Its ask pair is
            // Uninitialized, meaning nothing is given for the ask, so the ask must survive the
            // merge.
            var update = new QuoteData(new PriceVolumePair(99.75), PriceVolumePair.Uninitialized, 1510);

            // Compare runs before ApplyQuoteData, so the flags are computed against the old
            // values.
            MarketDataChangeType changes = quote.Compare(update);
            quote.ApplyQuoteData(update);

            // Only fields that the update gives and that differ are flagged: bid 99.5 → 99.75 and
            // traded 1500 → 1510. The uninitialized ask raises no flag.
            Assert.AreEqual(MarketDataChangeType.BidPriceChanged | MarketDataChangeType.TradedVolumeChanged, changes);
            Assert.AreEqual(99.75, quote.BidPrice);
            // Volumes read back as decimal, hence 10m, while prices stay double.
            Assert.AreEqual(10m, quote.BidCombinedVolume, "a price-only update keeps the volumes");
            Assert.AreEqual(100, quote.AskPrice);
            Assert.AreEqual(1510m, quote.TradeVolume);
        }

        [Test]
        public void UninitializedUpdateChangesNothing()
        {
            var quote = new QuoteData(new PriceVolumePair(99.5, 10, 6, 4), new PriceVolumePair(100, 7, 7, 0), 1500);

            // An update that carries nothing compares as None; this is the same rule that kept the
            // ask unflagged in the partial update.
            Assert.AreEqual(MarketDataChangeType.None, quote.Compare(QuoteData.Uninitialized));
        }

        [Test]
        public void InvalidPriceClearsTheVolumesGivenWithIt()
        {
            var pair = new PriceVolumePair(99.5, 10, 6, 4);

            // An invalid price arrives with volumes 3, 3 and 0. The volumes are not kept, and the
            // combined volume becomes InvalidVolume instead of 3.
            pair.ApplyPair(PriceVolumePair.InvalidPrice, 3, 3, 0);

            Assert.AreEqual(PriceVolumePair.InvalidPrice, pair.Price);
            Assert.AreEqual(PriceVolumePair.InvalidVolume, pair.CombinedVolume);
            Assert.IsTrue(PriceVolumePair.IsInvalidPrice(pair.Price));
            // PRICE_NOT_SET also counts as invalid, so a caller tests prices with IsInvalidPrice
            // rather than comparing them with one constant.
            Assert.IsTrue(PriceVolumePair.IsInvalidPrice(PriceVolumePair.PRICE_NOT_SET));
        }

        #endregion

        #region Working orders

        [Test]
        public void WorkingOrdersAtTheCurrentPriceAreTheSelectedOnes()
        {
            // Five lots, with orders at 101 and 99.5. Before any current price is set, the state
            // is SomeOfAnother.
            var orders = new WorkingOrdersData(5, new[] { 101.0, 99.5 });
            Assert.AreEqual(WorkingOrdersState.SomeOfAnother, orders.State, "no current price yet");

            // 99.5 equals one order price, so the state turns to SomeOfTheSelected. The change is
            // reported as WorkingOrderStates, a different flag from the WorkingOrdersState that
            // Compare reports below.
            MarketDataChangeType change = orders.SetCurrentPrice(99.5);
            Assert.AreEqual(MarketDataChangeType.WorkingOrderStates, change);
            Assert.AreEqual(WorkingOrdersState.SomeOfTheSelected, orders.State);

            // 100.25 matches neither order, so the state falls back to SomeOfAnother and a change
            // is reported again.
            change = orders.SetCurrentPrice(100.25);
            Assert.AreEqual(MarketDataChangeType.WorkingOrderStates, change, "leaving an order price changes the state too");
            Assert.AreEqual(WorkingOrdersState.SomeOfAnother, orders.State);
        }

        [Test]
        public void NoLotsMeansNoOrders()
        {
            // Zero lots decide the state: it is NoOrders even though 99.5 is one of the order
            // prices.
            var orders = new WorkingOrdersData(0, new[] { 99.5 });
            orders.SetCurrentPrice(99.5);

            Assert.AreEqual(WorkingOrdersState.NoOrders, orders.State);
        }

        [Test]
        public void UnknownWorkingOrdersStayUnknownAndShowUnavailable()
        {
            WorkingOrdersData orders = WorkingOrdersData.Unknown;
            // SetCurrentPrice leaves an Unknown value in the Unknown state.
            orders.SetCurrentPrice(99.5);

            Assert.AreEqual(WorkingOrdersState.Unknown, orders.State);
            // The bool picks the prefix: false gives WrkgS and true gives WrkgB. An Unknown value
            // shows Unavailable, while a known one shows its lot count, here 5 with no order
            // prices.
            Assert.AreEqual("WrkgS: Unavailable", orders.GetDescriptionForTooltip(false, null));
            Assert.AreEqual("WrkgB: 5", new WorkingOrdersData(5, new double[0]).GetDescriptionForTooltip(true, null));
        }

        [Test]
        public void WorkingOrdersCompareIgnoresTheCurrentPrice()
        {
            var first = new WorkingOrdersData(5, new[] { 99.5 });
            var second = new WorkingOrdersData(5, new[] { 99.5 });
            // Only the second value gets a current price, and Compare still reports None, so the
            // current price is not part of what Compare looks at.
            second.SetCurrentPrice(100);

            Assert.AreEqual(MarketDataChangeType.None, first.Compare(second));
            // A lot count changed from 5 to 6 is reported as WorkingOrdersState.
            Assert.AreEqual(MarketDataChangeType.WorkingOrdersState, first.Compare(new WorkingOrdersData(6, new[] { 99.5 })));
        }

        #endregion

        #region Orders position

        [Test]
        public void TooltipListsThePositionThenEachFurtherBlockAfterADivider()
        {
            // Each block is listed title first, then its text: the fourth argument comes before
            // the third, and the sixth before the fifth. A null entry marks the divider before
            // each further block.
            var position = new OrdersPositionData(3, "+3", "Long 3 @ 99.5", "Position",
                "Clearing 3", "Outright clearing", "Manual position");

            List<string> lines = position.BuildToolTip();

            CollectionAssert.AreEqual(new[]
            {
                "Position", "Long 3 @ 99.5",
                null, "Outright clearing", "Clearing 3",
                null, "Manual position"
            }, lines);
        }

        [Test]
        public void TooltipWithoutClearingOrManualTextHasNoDivider()
        {
            // Without the clearing and manual arguments only the first block is built, so the list
            // has no null divider.
            var position = new OrdersPositionData(-2, "-2", "Short 2" + NL + NL + "avg 99.5", "Position");

            // With StringSplitOptions.None, the blank line between the two NL breaks stays as an
            // empty string. RemoveEmptyEntries drops it.
            CollectionAssert.AreEqual(new[] { "Position", "Short 2", string.Empty, "avg 99.5" },
                position.BuildToolTip("--", StringSplitOptions.None));
            CollectionAssert.AreEqual(new[] { "Position", "Short 2", "avg 99.5" },
                position.BuildToolTip("--", StringSplitOptions.RemoveEmptyEntries));
        }

        [Test]
        public void PositionTypeFollowsTheSize()
        {
            // The sign of the size picks the type: 2 gives long, -2 short and 0 none. Unknown
            // comes from the UnknownPosition value, which also carries an error message.
            Assert.AreEqual(OrdersPositionType.LongPosition, new OrdersPositionData(2, "", "").PositionType);
            Assert.AreEqual(OrdersPositionType.ShortPosition, new OrdersPositionData(-2, "", "").PositionType);
            Assert.AreEqual(OrdersPositionType.NoPosition, new OrdersPositionData(0, "", "").PositionType);
            Assert.AreEqual(OrdersPositionType.Unknown, OrdersPositionData.UnknownPosition.PositionType);
            Assert.AreEqual("Orders position is unknown.", OrdersPositionData.UnknownPosition.ErrorMessage);
        }

        [Test]
        public void PositionsWithoutSymbolsDoNotSummarize()
        {
            var known = new OrdersPositionData(2, "+2", "Long");

            // Two positions built without symbols summarize to Unknown, not to a combined size.
            Assert.AreEqual(OrdersPositionType.Unknown, OrdersPositionData.SummarizePositions(known, known).PositionType);
        }

        [Test]
        public void PositionsCompareTextsByTheirShownValue()
        {
            var withNulls = new OrdersPositionData(2, null, null);
            var withEmpty = new OrdersPositionData(2, string.Empty, string.Empty);

            // Null and empty texts compare as equal, so a change from null to empty reports None.
            // A size change from 2 to 3 reports OrdersPositionChanged.
            Assert.AreEqual(MarketDataChangeType.None, withNulls.Compare(withEmpty));
            Assert.AreEqual(MarketDataChangeType.OrdersPositionChanged, withNulls.Compare(new OrdersPositionData(3, null, null)));
        }

        #endregion
    }
}
