/*
 * Checks the JSON round trip of the spread and aggregation models. Each test builds a model from a
 * two-leg factory, changes some settings, serializes it, deserializes into a second fresh model
 * from the same factory and compares the two. Spread serialization also takes one tick size per
 * leg. A tick-size array or a target model whose leg count does not match the document throws, and
 * so does an empty aggregation document.
 */
using System;
using NUnit.Framework;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Serialization;
using Aggregation = QUAREVIA.Trading.Parameters.Aggregation;
using Spread = QUAREVIA.Trading.Parameters.Spread;

namespace TradingParameters.Tests
{
    /// <summary>
    /// The JSON forms of the models that are handed to the order server: they read back into the
    /// same settings, and documents that do not fit the model are refused.
    /// </summary>
    [TestFixture]
    public class ModelSerializationTests
    {
        [Test]
        public void SpreadModelReadsBackFromItsJson()
        {
            var model = createSpread();
            model.OverfillManagement = Spread.OverfillManagement.AutoHedge;
            model.Legs[0].MinSizeIncrement = 3;
            model.Legs[1].InitialOffset = 3;
            model.Legs[1].ReplaceOrder = true;
            model.Legs[1].ReplaceOrderType = Spread.LegReplaceOrderType.Payups;
            model.Legs[1].ReplaceOrderSlipTicks = 4;
            var tickSizes = new[] { 0.25, 0.5 };

            // The same tick sizes, one per leg, are passed to both the write and the read.
            var json = SpreadSerializer.Serialize(model, tickSizes);
            var read = createSpread();
            SpreadSerializer.Deserialize(json, tickSizes, read);

            // The JSON spells the policy differently from the enum: AutoHedge is written as
            // AutomaticHedging and still reads back as AutoHedge.
            StringAssert.Contains("\"OverfillMode\":\"AutomaticHedging\"", json);
            Assert.AreEqual(Spread.OverfillManagement.AutoHedge, read.OverfillManagement);
            Assert.AreEqual(3m, read.Legs[0].MinSizeIncrement);
            Assert.AreEqual(3, read.Legs[1].InitialOffset);
            // Setting ReplaceOrderType to Payups shows up after reading as IsPayup on the same
            // leg.
            Assert.IsTrue(read.Legs[1].IsPayup);
            Assert.AreEqual(4, read.Legs[1].ReplaceOrderSlipTicks);
        }

        [Test]
        public void ProportionAdjustmentReadsBackAsTheSamePercentage()
        {
            var model = createSpread();
            model.Legs[1].ProportionAdjustment = 29;
            var tickSizes = new[] { 0.25, 0.5 };

            var read = createSpread();
            SpreadSerializer.Deserialize(SpreadSerializer.Serialize(model, tickSizes), tickSizes, read);

            // A proportion adjustment of 29 reads back as the unsigned value 29u.
            Assert.AreEqual(29u, read.Legs[1].ProportionAdjustment);
        }

        [Test]
        public void PlainLimitLegReadsBackWithoutReplaceOrders()
        {
            var tickSizes = new[] { 0.25, 0.5 };
            var json = SpreadSerializer.Serialize(createSpread(), tickSizes);

            var read = createSpread();
            // The target leg is set to replace orders before reading, so the assert proves that
            // the JSON of a leg without replace orders clears the flag rather than keeping the
            // target's value.
            read.Legs[1].ReplaceOrder = true;
            SpreadSerializer.Deserialize(json, tickSizes, read);

            Assert.IsFalse(read.Legs[1].ReplaceOrder);
        }

        [Test]
        public void SpreadJsonWithAnotherLegCountIsRefused()
        {
            // Written for two legs with a tick size of 1.0 each.
            var json = SpreadSerializer.Serialize(createSpread(), new[] { 1.0, 1.0 });
            var threeLegs = new Spread.Model("SPREAD", false,
                new[] { new Spread.Leg("A"), new Spread.Leg("B"), new Spread.Leg("C") }, new Spread.ModelEnablements());

            // Reading a two-leg document into a three-leg model throws InvalidOperationException,
            // and serializing a two-leg model with a single tick size throws ArgumentException.
            Assert.Throws<InvalidOperationException>(() => SpreadSerializer.Deserialize(json, new[] { 1.0, 1.0, 1.0 }, threeLegs));
            Assert.Throws<ArgumentException>(() => SpreadSerializer.Serialize(createSpread(), new[] { 1.0 }));
        }

        [Test]
        public void AggregationModelReadsBackFromItsJson()
        {
            var model = createAggregation();
            model.SeparateSettingsForBuysAndSells = true;
            // With separate settings on, sell-side and buy-side values are set on different legs
            // and read back per side.
            model.Legs[0].SetMarketTakingTradingDistribution(TradeSide.Sells, 40);
            model.Legs[1].SetMarketTakingTradingDistribution(TradeSide.Sells, 60);
            model.Legs[1].SetTimeout(TradeSide.Buys, 2.5);
            model.Legs[1].SetPreferredOrderType(TradeSide.Sells, Aggregation.LegOrderType.Market);
            model.Legs[0].SetUseIcebergOrders(TradeSide.Buys, true);
            model.Legs[0].SetIcebergVisibleSize(TradeSide.Buys, 20);

            var json = AggrSerializer.Serialize(model);
            var read = createAggregation();
            AggrSerializer.Deserialize(json, read);

            Assert.IsTrue(read.SeparateSettingsForBuysAndSells);
            Assert.AreEqual(40, read.Legs[0].GetMarketTakingTradingDistribution(TradeSide.Sells));
            Assert.AreEqual(60, read.Legs[1].GetMarketTakingTradingDistribution(TradeSide.Sells));
            Assert.AreEqual(2.5, read.Legs[1].GetTimeout(TradeSide.Buys));
            Assert.AreEqual(Aggregation.LegOrderType.Market, read.Legs[1].GetPreferredOrderType(TradeSide.Sells));
            Assert.IsTrue(read.Legs[0].GetUseIcebergOrders(TradeSide.Buys));
            Assert.AreEqual(20m, read.Legs[0].GetIcebergVisibleSize(TradeSide.Buys));
            // Overfill management is never set, so this compares the default value after it has
            // gone through the JSON.
            Assert.AreEqual(model.GetOverfillManagement(TradeSide.Buys), read.GetOverfillManagement(TradeSide.Buys));
        }

        [Test]
        public void EmptyAggregationJsonIsRefused()
        {
            Assert.Throws<ArgumentException>(() => AggrSerializer.Deserialize("", createAggregation()));
        }

        private static Spread.Model createSpread()
        {
            // ES is the only working leg, and NQ keeps its defaults.
            return new Spread.Model("SPREAD", false,
                new[] { new Spread.Leg("ES") { Working = true }, new Spread.Leg("NQ") }, new Spread.ModelEnablements());
        }

        private static Aggregation.Model createAggregation()
        {
            // Two aggregation legs with default settings, used both as the source and as the
            // target of a read.
            return new Aggregation.Model("AGGR", false,
                new[] { new Aggregation.Leg("ES"), new Aggregation.Leg("NQ") }, new Aggregation.ModelEnablements());
        }
    }
}
