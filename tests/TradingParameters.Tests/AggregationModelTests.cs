using NUnit.Framework;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Aggregation;

namespace TradingParameters.Tests
{
    /// <summary>
    /// The aggregation model: how its legs share the market-taking and market-making volume, per
    /// trade side, and when overfills can be avoided.
    /// </summary>
    [TestFixture]
    public class AggregationModelTests
    {
        /// <summary>
        /// Builds an aggregation model with legs named Leg0, Leg1 and so on, and default
        /// enablements.
        /// </summary>
        private static Model createModel(int legCount)
        {
            var legs = new Leg[legCount];
            for (var i = 0; i < legCount; i++)
                legs[i] = new Leg("Leg" + i);
            return new Model("AGGR", false, legs, new ModelEnablements());
        }

        [Test]
        public void MarketMakingSharesOverAHundredTurnAvoidIntoAcceptOnThatSideOnly()
        {
            var model = createModel(2);
            // A fresh two-leg model starts at Avoid on the buy side.
            Assert.AreEqual(OverfillManagement.Avoid, model.GetOverfillManagement(TradeSide.Buys));

            // Leg 1 keeps its starting share, so the buy-side market-making total passes 100 and
            // that side drops to Accept.
            model.Legs[0].SetMarketMakingTradingDistribution(TradeSide.Buys, 60);

            Assert.IsFalse(model.CanAvoidOverfills(TradeSide.Buys));
            Assert.AreEqual(OverfillManagement.Accept, model.GetOverfillManagement(TradeSide.Buys));
            Assert.AreEqual(OverfillManagement.Avoid, model.GetOverfillManagement(TradeSide.Sells));

            // Avoid is refused while the shares still exceed 100, and taken once they do not.
            model.SetOverfillManagement(TradeSide.Buys, OverfillManagement.Avoid);
            Assert.AreEqual(OverfillManagement.Accept, model.GetOverfillManagement(TradeSide.Buys));
            // 60 + 40 = 100, no longer over 100, so the next request for Avoid is taken.
            model.Legs[1].SetMarketMakingTradingDistribution(TradeSide.Buys, 40);
            model.SetOverfillManagement(TradeSide.Buys, OverfillManagement.Avoid);
            Assert.AreEqual(OverfillManagement.Avoid, model.GetOverfillManagement(TradeSide.Buys));
        }

        [Test]
        public void ResetMarketMakingModeSplitsEvenlyAndTheFirstLegTakesTheRemainder()
        {
            var model = createModel(3);

            model.ResetMarketMakingMode(TradeSide.Sells);

            // 100 / 3 gives 33.3 per leg, and the leftover 0.1 goes to the first leg: 33.4 + 33.3
            // + 33.3 = 100.
            Assert.AreEqual(33.4, model.Legs[0].GetMarketMakingTradingDistribution(TradeSide.Sells), 1e-9);
            Assert.AreEqual(33.3, model.Legs[1].GetMarketMakingTradingDistribution(TradeSide.Sells), 1e-9);
            Assert.AreEqual(33.3, model.Legs[2].GetMarketMakingTradingDistribution(TradeSide.Sells), 1e-9);
            // The even split after a reset is not written out for the first leg.
            Assert.IsFalse(model.ShouldSerializeMarketMakingTradingDistribution(model.Legs[0], TradeSide.Sells));
        }

        [Test]
        public void NormalizeMarketTakingDistributionsFillsTheGapOnTheOtherLegs()
        {
            var model = createModel(2);
            model.Legs[0].SetMarketTakingTradingDistribution(TradeSide.Buys, 70);

            // Leg 0 is held at 70 and the other legs take the gap: 100 - 70 = 30.
            model.NormalizeMarketTakingDistributions(0, TradeSide.Buys);

            Assert.AreEqual(70, model.Legs[0].GetMarketTakingTradingDistribution(TradeSide.Buys));
            Assert.AreEqual(30, model.Legs[1].GetMarketTakingTradingDistribution(TradeSide.Buys));
            Assert.IsTrue(model.IsMarketTakingDistributionsNormalized(TradeSide.Buys));
        }

        [Test]
        public void IcebergVisibleSizeFollowsItsUnit()
        {
            var leg = new Leg("ES", new VolumeFormatInfo(5, 2, 0.01m));

            leg.SetIcebergOrderUnitIsPercent(TradeSide.Buys, false);
            leg.SetIcebergVisibleSize(TradeSide.Buys, 500.005m);
            // In units the size is rounded to the leg's 0.01 step, so 500.005 becomes 500.01.
            Assert.AreEqual(500.01m, leg.GetIcebergVisibleSize(TradeSide.Buys));

            // Back to percent: the size is clamped to 100.
            leg.SetIcebergOrderUnitIsPercent(TradeSide.Buys, true);
            Assert.AreEqual(100m, leg.GetIcebergVisibleSize(TradeSide.Buys));
        }

        [Test]
        public void LegOutsideTheModelIsRefused()
        {
            var model = createModel(2);

            // Asking about a leg that is not one of the model's own throws instead of answering.
            Assert.Throws<System.NotSupportedException>(() => model.ShouldSerializeUseIcebergOrders(new Leg("Other"), TradeSide.Buys));
        }

        [Test]
        public void IcebergEnablementIsAskedPerLeg()
        {
            var enablements = new ModelEnablements();
            // There is one flag per leg, in leg order.
            enablements.SetIcebergEnablements(new[] { true, false });
            var clone = (ModelEnablements)enablements.Clone();

            Assert.IsTrue(clone.IsLegEnabled(0));
            Assert.IsFalse(clone.IsLegEnabled(1));
            // A negative index throws rather than reading as disabled.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => clone.IsLegEnabled(-1));
        }
    }
}
