/*
 * Checks the visual-parameters contract. ConditionalColoringMatcher picks colours from a group of
 * conditions. ConditionMatcherFactory builds matchers for filters and checks each operator against
 * the data type. HeatmapMatcher picks a threshold for a value. VisualParameters, with its groups
 * and children, is written with a BitWriter, read back with a BitReader, compared, cloned and
 * merged into its children, and readBack is the round trip that several tests share.
 */
using System;
using System.Drawing;
using System.Linq;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;
using QUAREVIA.Market.Service.VisualParametersContract.Matcher;

namespace TradingParameters.Tests
{
    /// <summary>
    /// Visual parameters of a grid cell: conditional colouring, filters and heat-map thresholds
    /// decide per value, and the parameters are saved with the layout and merged into others.
    /// </summary>
    [TestFixture]
    public class VisualParametersTests
    {
        private static SimpleCondition condition(ConditionOperator conditionOperator, string parameter, Color backColor)
        {
            // All the flags are set so the condition is live, and Parameters[0] holds the operand
            // as text.
            var result = new SimpleCondition { Operator = conditionOperator, BackColor = backColor, IsBackColorUsed = true, IsActive = true, IsInitialized = true };
            result.Parameters[0] = parameter;
            return result;
        }

        [Test]
        public void ConditionalColoringTriesEqualityRulesFirstAndPresenceRulesLast()
        {
            var group = new ConditionalColoringGroup(DataType.Double);
            group.Conditions.Add(condition(ConditionOperator.HasValue, null, Color.Green));
            group.Conditions.Add(condition(ConditionOperator.GreaterThan, "5", Color.Red));
            group.Conditions.Add(condition(ConditionOperator.EqualsTo, "7", Color.Blue));
            var inactive = condition(ConditionOperator.LessThan, "100", Color.Black);
            inactive.IsActive = false;
            group.Conditions.Add(inactive);

            // The inactive condition, LessThan 100, would hold for every value tested, yet it is
            // never returned.
            var matcher = new ConditionalColoringMatcher(group);

            // 7 passes EqualsTo, GreaterThan and HasValue, and Blue wins, so equality is tried
            // first even though it was added last.
            Assert.AreEqual(Color.Blue, matcher.MatchFirst(7.0).BackColor);
            // 6 fails the equality test and passes GreaterThan 5.
            Assert.AreEqual(Color.Red, matcher.MatchFirst(6.0).BackColor);
            // 1 passes only HasValue, so the presence rule is the fallback.
            Assert.AreEqual(Color.Green, matcher.MatchFirst(1.0).BackColor);
            // A null value matches nothing, HasValue included.
            Assert.IsNull(matcher.MatchFirst(null));
            // The three active conditions match 7, and the inactive one is left out.
            Assert.AreEqual(3, matcher.MatchAll(7.0).Count());
        }

        [Test]
        public void BetweenFilterIsOpenBelowAndClosedAbove()
        {
            var filter = new SimpleFilter { Operator = ConditionOperator.Between, IsActive = true, IsInitialized = true };
            filter.Parameters[0] = "1";
            filter.Parameters[1] = "3";

            var matcher = ConditionMatcherFactory.CreateConditionMatcher(filter, DataType.Double);

            Assert.IsFalse(matcher.IsMatch(1.0));
            Assert.IsTrue(matcher.IsMatch(3.0));
            Assert.IsFalse(matcher.IsMatch(3.5));
            // A default filter, which is not initialized, gets no matcher at all.
            Assert.IsNull(ConditionMatcherFactory.CreateConditionMatcher(new SimpleFilter(), DataType.Double));
        }

        [Test]
        public void OperatorForeignToTheDataTypeIsRefused()
        {
            var filter = new SimpleFilter { Operator = ConditionOperator.Contains, IsInitialized = true };

            // Contains does not apply to Bool, so building the matcher throws even though the
            // filter was never made active.
            Assert.Throws<ArgumentException>(() => ConditionMatcherFactory.CreateConditionMatcher(filter, DataType.Bool));
        }

        [Test]
        public void OperatorsOfferedFollowTheDataType()
        {
            var all = Enum.GetValues(typeof(ConditionOperator)).Cast<ConditionOperator>().ToList();

            // From the full list of operators, Bool keeps only these four, in this order.
            CollectionAssert.AreEqual(
                new[] { ConditionOperator.HasValue, ConditionOperator.IsTrue, ConditionOperator.IsFalse, ConditionOperator.HasNoValue },
                ConditionBase.GetSupportedOperators(DataType.Bool, all));
            // DataType.None supports no operator.
            CollectionAssert.IsEmpty(ConditionBase.GetSupportedOperators(DataType.None, all));
            // NotBetween takes two operands, just as Between uses two Parameters above.
            Assert.AreEqual(2, ConditionBase.GetParametersCount(ConditionOperator.NotBetween));
        }

        [Test]
        public void HeatmapThresholdListedFirstWinsWhenBothKindsMatch()
        {
            var group = new HeatmapGroup();
            var above = new HeatmapThreshold { Operator = HeatmapOperator.GreaterThan, Percent = 0.2, Color = Color.Red };
            var below = new HeatmapThreshold { Operator = HeatmapOperator.LessThan, Percent = 0.8, Color = Color.Blue };
            group.Thresholds.Add(above);
            group.Thresholds.Add(below);

            var matcher = new HeatmapMatcher(group);

            // 15 between 10 and 20 gives a value that passes both thresholds, and the one added
            // first, above, is returned.
            Assert.AreSame(above, matcher.Match(HeatmapMatcher.CalculateHeatmapValue(15.0, 10.0, 20.0)));
            // 0.1 passes only the LessThan 0.8 threshold.
            Assert.AreSame(below, matcher.Match(0.1));
            // 1.5 is refused both as a value to match and as a threshold percent.
            Assert.Throws<ArgumentOutOfRangeException>(() => matcher.Match(1.5));
            Assert.Throws<ArgumentOutOfRangeException>(() => above.Percent = 1.5);
            Assert.Throws<ArgumentException>(() => above.ActiveState = false);
        }

        [Test]
        public void ParametersReadBackFromTheirArchive()
        {
            var parameters = new VisualParameters
            {
                BasicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.BasicColoring) { ForeColor = Color.Red, IsForeColorUsed = true, IsActive = true, IsInitialized = true },
                ConditionalColoring = new ConditionalColoringGroup(DataType.Double) { IsActive = true, IsInitialized = true },
                Heatmap = new HeatmapGroup()
            };
            parameters.ConditionalColoring.Conditions.Add(condition(ConditionOperator.EqualsTo, "7", Color.Blue));
            parameters.Heatmap.Thresholds.Add(new HeatmapThreshold { Operator = HeatmapOperator.EqualsTo, Percent = 0.5 });

            var read = readBack(parameters);

            // The read copy and a clone both compare equal to the source under
            // VisualParameters.Equals.
            Assert.IsTrue(VisualParameters.Equals(parameters, read));
            Assert.IsTrue(VisualParameters.Equals(parameters, (VisualParameters)parameters.Clone()));
            // The colours are compared by ARGB because Color equality also compares whether a
            // colour is named.
            Assert.AreEqual(Color.Red.ToArgb(), read.BasicFormatting.ForeColor.ToArgb());
            // The conditional colouring group, marked active and initialized, counts as applied
            // after reading, while the heatmap group, left with its default flags, does not.
            Assert.IsTrue(VisualParameters.IsGroupApplied(read.ConditionalColoring));
            Assert.IsFalse(VisualParameters.IsGroupApplied(read.Heatmap));

            // Changing one operand in the read copy makes it unequal, so Equals reaches down to
            // the condition parameters.
            read.ConditionalColoring.Conditions[0].Parameters[0] = "8";
            Assert.IsFalse(VisualParameters.Equals(parameters, read));
        }

        [Test]
        public void ChildParametersReadBackWithTheirParent()
        {
            var parameters = new VisualParameters();
            // A single child that carries only a filtering group.
            parameters.Children = new[] { new VisualParameters { Filtering = new FilteringGroup { Caption = "Movers", GroupOperator = FilteringGroupOperator.FilterWhenAnyFilterMatch } } };

            var read = readBack(parameters);

            Assert.AreEqual(1, read.Children.Count);
            Assert.AreEqual("Movers", read.Children[0].Filtering.Caption);
            Assert.AreEqual(parameters.Children[0].Filtering, read.Children[0].Filtering);
            // The Children read back refuse Add with NotSupportedException.
            Assert.Throws<NotSupportedException>(() => read.Children.Add(new VisualParameters()));
        }

        private static VisualParameters readBack(VisualParameters parameters)
        {
            // Serialize fills the writer's Bytes, and Deserialize reads them back into a fresh
            // object.
            var writer = new BitWriter();
            parameters.Serialize(writer);
            var read = new VisualParameters();
            read.Deserialize(new BitReader(writer.Bytes));
            return read;
        }

        [Test]
        public void ArchiveOfAnUnknownVersionIsRefused()
        {
            var writer = new BitWriter();
            // A lone first byte of 9 is a version the readers do not know.
            writer.WriteByte(9);

            Assert.Throws<InvalidOperationException>(() => new VisualParameters().Deserialize(new BitReader(writer.Bytes)));
            // HeatmapGroup checks the same leading byte on its own.
            Assert.Throws<InvalidOperationException>(() => new HeatmapGroup().Deserialize(new BitReader(writer.Bytes)));
        }

        [Test]
        public void MergeCarriesOnlyKnownFormattingToEachChild()
        {
            var edited = new BasicFormattingGroup(BasicFormattingGroupParameters.BasicColoring) { ForeColor = Color.Red, BackColor = Color.Yellow, IsActive = true, IsInitialized = true };
            // BackColor is marked unknown, so the merge must not carry Yellow to the child.
            edited.SetValueKnownState(BasicFormattingGroupParameters.BackColor, isKnown: false);
            var source = new VisualParameters { BasicFormatting = edited };
            var child = new VisualParameters { BasicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.BasicColoring) { BackColor = Color.White } };
            source.Children = new[] { child };

            // The merge pushes the source's known values into each child.
            VisualParametersMixer.MergeParameters(source, source.Children);

            // ForeColor Red is carried to the child, which keeps its own White back colour.
            Assert.AreEqual(Color.Red, child.BasicFormatting.ForeColor);
            Assert.AreEqual(Color.White, child.BasicFormatting.BackColor);
            // The child's group, never set active before the merge, is now active and counts as
            // applied.
            Assert.IsTrue(child.BasicFormatting.IsActive);
            Assert.IsTrue(VisualParameters.IsGroupApplied(child.BasicFormatting));

            // ResetGroup makes the group count as not applied.
            VisualParameters.ResetGroup(child.BasicFormatting);
            Assert.IsFalse(VisualParameters.IsGroupApplied(child.BasicFormatting));
        }
    }
}
