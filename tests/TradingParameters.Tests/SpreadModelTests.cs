/*
 * Exercises how the spread Model reacts to changes in its legs. The working-leg count, the
 * overfill policy and the strategy-lot alignment are recomputed when a leg's Working,
 * WatchedOrderType or Size changes. Legs added, replaced, inserted or removed through model.Legs
 * get their Index renumbered, and the model raises Changed when a leg is edited. The tests also
 * check the proportion adjustment ratio, that Clone copies the legs, and that an unhandled
 * rounding mode throws.
 */
using System;
using NUnit.Framework;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Spread;

namespace TradingParameters.Tests
{
    /// <summary>
    /// The spread model the trading-parameters dialog edits: its overfill rules follow the working
    /// and fill-kill legs as the legs change.
    /// </summary>
    [TestFixture]
    public class SpreadModelTests
    {
        /// <summary>
        /// Only the legs vary between the tests' models.
        /// </summary>
        private static Model createModel(params Leg[] legs)
        {
            return new Model("SPREAD", false, legs, new ModelEnablements());
        }

        [Test]
        public void OverfillManagementFollowsTheWorkingLegs()
        {
            var first = new Leg("ES") { Working = true };
            var second = new Leg("NQ");
            var model = createModel(first, second);

            // With one working leg the model accepts AutoHedge.
            model.OverfillManagement = OverfillManagement.AutoHedge;
            Assert.AreEqual(1, model.WorkingLegsCount);
            Assert.AreEqual(OverfillManagement.AutoHedge, model.OverfillManagement);

            // The last working leg stops working: the model goes back to None and refuses any other policy.
            first.Working = false;
            Assert.AreEqual(0, model.WorkingLegsCount);
            Assert.AreEqual(OverfillManagement.None, model.OverfillManagement);
            model.OverfillManagement = OverfillManagement.AutoHedge;
            Assert.AreEqual(OverfillManagement.None, model.OverfillManagement);
        }

        [Test]
        public void FillKillLegForcesAvoid()
        {
            var first = new Leg("ES") { Working = true };
            var second = new Leg("NQ");
            var model = createModel(first, second);

            // Switching the second leg to fill-or-kill limit orders moves the model to Avoid
            // without any call on the model itself, and AutoHedge set afterwards is ignored.
            second.WatchedOrderType = LegOrderType.LimitFillOrKill;
            Assert.AreEqual(OverfillManagement.Avoid, model.OverfillManagement);

            model.OverfillManagement = OverfillManagement.AutoHedge;
            Assert.AreEqual(OverfillManagement.Avoid, model.OverfillManagement);
        }

        [Test]
        public void AddedReplacedAndRemovedLegsKeepTheWorkingCountAndIndexes()
        {
            var model = createModel(new Leg("ES"));

            model.Legs.Add(new Leg("NQ") { Working = true });
            Assert.AreEqual(1, model.WorkingLegsCount);
            // A leg added at the end gets the next index, which is 1 here.
            Assert.AreEqual(1, model.Legs[1].Index);

            model.Legs[1] = new Leg("YM");
            // Replacing the working NQ with YM, which is not working, drops the count back to 0.
            Assert.AreEqual(0, model.WorkingLegsCount);

            model.Legs.Insert(0, new Leg("RTY") { Working = true });
            Assert.AreEqual(1, model.WorkingLegsCount);
            // Inserting at 0 shifts ES and YM to indexes 1 and 2.
            Assert.AreEqual(new[] { 0, 1, 2 }, new[] { model.Legs[0].Index, model.Legs[1].Index, model.Legs[2].Index });

            var removed = model.Legs[0];
            model.Legs.RemoveAt(0);
            Assert.AreEqual(0, model.WorkingLegsCount);
            // RemoveAt gives the removed leg Index -1 and moves ES down to 0.
            Assert.AreEqual(-1, removed.Index);
            Assert.AreEqual(0, model.Legs[0].Index);

            // A removed leg no longer reaches the model.
            removed.Working = false;
            removed.Working = true;
            Assert.AreEqual(0, model.WorkingLegsCount);
        }

        [Test]
        public void FractionalLegSizeTurnsStrategyLotAlignmentOff()
        {
            var leg = new Leg("ES") { Working = true };
            var model = createModel(leg, new Leg("NQ"));
            model.AlignToStrategyLots = AlignToStrategyLots.All;

            // A size of 1.5 is not a whole number of lots, so the model drops its All alignment to
            // None.
            leg.Size = 1.5;

            Assert.IsTrue(model.Legs.HasFractionalLeg());
            Assert.AreEqual(AlignToStrategyLots.None, model.AlignToStrategyLots);
        }

        [Test]
        public void ZeroSizeResetsTheLegsStrategySettings()
        {
            var leg = new Leg("ES") { Working = true, ReplaceOrder = true, InitialOffset = 5 };
            var model = createModel(leg, new Leg("NQ"));
            Assert.AreEqual(1, model.WorkingLegsCount);

            // A size of 0 clears Working and ReplaceOrder and lowers the count, but InitialOffset
            // stays at 5.
            leg.Size = 0;

            Assert.IsFalse(leg.Working);
            Assert.IsFalse(leg.ReplaceOrder);
            Assert.AreEqual(0, model.WorkingLegsCount);
            Assert.AreEqual(5, leg.InitialOffset);
        }

        [Test]
        public void ProportionAdjustmentRatioIsTheWorkingLegsLotsPerLeaningLot()
        {
            var working = new Leg("ES") { Working = true, Size = 10 };
            var leaning = new Leg("NQ") { Size = 2.4 };
            var model = createModel(working, leaning);

            // The working leg has 10 lots and the leaning leg 2.4. Down rounds 2.4 to 2, giving 10
            // / 2 = 5, and Up rounds it to 3, giving 10 / 3.
            Assert.AreEqual(5.0, model.Legs.CalculateProportionAdjustmentRatio(leaning, RoundingMode.Down));
            Assert.AreEqual(10.0 / 3, model.Legs.CalculateProportionAdjustmentRatio(leaning, RoundingMode.Up), 1e-9);

            // Three legs with two working: no single working leg to stand against.
            model.Legs.Add(new Leg("YM") { Working = true });
            Assert.IsNaN(model.Legs.CalculateProportionAdjustmentRatio(leaning, RoundingMode.Math));
        }

        [Test]
        public void CloneSharesNoLegWithTheOriginal()
        {
            var model = createModel(new Leg("ES") { Working = true }, new Leg("NQ"));
            model.OverfillManagement = OverfillManagement.AutoHedge;

            var copy = (Model)model.Clone();
            // Only the copy's leg stops working, so only the copy falls back to None, while the
            // original keeps AutoHedge and its leg still works.
            copy.Legs[0].Working = false;

            Assert.AreEqual(OverfillManagement.None, copy.OverfillManagement);
            Assert.AreEqual(OverfillManagement.AutoHedge, model.OverfillManagement);
            Assert.IsTrue(model.Legs[0].Working);
        }

        [Test]
        public void ModelTellsItsListenersOfLegChanges()
        {
            var leg = new Leg("ES");
            var model = createModel(leg);
            var changes = 0;
            model.Changed += (sender, args) => changes++;

            // A single property set on a leg raises Changed on the model exactly once.
            leg.InitialOffset = 3;

            Assert.AreEqual(1, changes);
        }

        [Test]
        public void UnknownRoundingModeIsRefused()
        {
            // A value cast into RoundingMode that GetSizeRounded does not handle throws
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => new Leg("ES").GetSizeRounded((RoundingMode)7));
        }
    }
}
