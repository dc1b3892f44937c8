/*
 * Builds ConfigurationSet instances from NumberFilterConfiguration conditions and
 * AggregationConfiguration studies that link by name: an item's Input is meant to be issued as
 * another item's Name. The tests check the set's AgentCanProcess and Valid verdicts and its
 * ValidationResult text. They also check the InstructionTree built from the linked instructions,
 * equality, a binary-serialization round trip and a condition's Expression text. createSet fills
 * actions and plug-ins with empty arrays, so only the filters and studies differ between tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

using NUnit.Framework;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;

namespace CustomerExperience.Tests
{
    /// <summary>
    /// A configuration set's conditions and studies: how they link, how the set is validated
    /// for an agent, and how a set compares and travels to the agent.
    /// </summary>
    [TestFixture]
    public class ConfigurationSetTests
    {
        [Test]
        public void ConditionsAndStudiesFeedingEachOtherInALoopCanNotBeProcessed()
        {
            // High CPU reads Average CPU, and Average CPU reads High CPU, which closes a loop; the
            // reported loop starts from the study.
            ConfigurationSet set = createSet(new[] { filter("High CPU", "Average CPU") }, new[] { study("Average CPU", "High CPU") });

            Assert.IsFalse(set.AgentCanProcess);
            Assert.IsFalse(set.Valid);
            StringAssert.Contains("loops: [[Study]: Average CPU -> [Condition]: High CPU -> [Study]: Average CPU]", set.ValidationResult.ToString());
        }

        [Test]
        public void OneOutputIssuedTwiceCanNotBeProcessedButAnUnlinkedInputOnlyMakesTheSetInvalid()
        {
            // The condition and the study are both named Slow, so two items issue one output.
            // Unlike a missing input, this stops processing.
            ConfigurationSet ambiguous = createSet(new[] { filter("Slow", "CPU") }, new[] { study("Slow", "Memory") });
            Assert.IsFalse(ambiguous.AgentCanProcess, "two items issue 'Slow'");

            // No item issues CPU. The set can still be processed but is invalid, and it lists the
            // condition as unlinked.
            ConfigurationSet unlinked = createSet(new[] { filter("High CPU", "CPU") }, new AggregationConfiguration[0]);
            Assert.IsTrue(unlinked.AgentCanProcess);
            Assert.IsFalse(unlinked.Valid, "nothing issues 'CPU'");
            StringAssert.Contains("Unlinked: [[Condition]: High CPU]", unlinked.ValidationResult.ToString());

            // An empty set has nothing to link and is valid.
            Assert.IsTrue(createSet(new FilterConfigurationBase[0], new AggregationConfiguration[0]).Valid);
        }

        [Test]
        public void InstructionTreePutsEachInstructionUnderTheOneIssuingItsInputWhereverItIsDeclared()
        {
            // Declaration order is filter, filter, study, but the tree follows inputs. Average
            // CPU, whose input CPU no item issues, is the only root; High average hangs under it,
            // and Very high average under High average.
            ConfigurationSet set = createSet(new[] { filter("High average", "Average CPU"), filter("Very high average", "High average") },
                new[] { study("Average CPU", "CPU") });

            var tree = new InstructionTree(set.FilterAndAggregationInstructions);

            InstructionTreeNode root = tree.RootNodes.Single();
            Assert.AreEqual("Average CPU", root.Instruction.Name, "the study comes last in the set but issues the conditions' input");
            InstructionTreeNode high = root.DependentNodes.Single();
            Assert.AreEqual("High average", high.Instruction.Name);
            Assert.AreEqual("Very high average", high.DependentNodes.Single().Instruction.Name);
            // PrecedingNode points back up to the node that issues this node's input.
            Assert.AreSame(high, high.DependentNodes.Single().PrecedingNode);
        }

        [Test]
        public void SetsWithEqualConditionsAreEqualAndAChangedConditionMakesThemDiffer()
        {
            ConfigurationSet current = createSet(new[] { filter("High CPU", "Average CPU", 80) }, new[] { study("Average CPU", "CPU") });

            // Equality compares content: a fresh set with the same threshold of 80 is equal, and
            // one with 90 is not.
            Assert.AreEqual(current, createSet(new[] { filter("High CPU", "Average CPU", 80) }, new[] { study("Average CPU", "CPU") }));
            Assert.AreNotEqual(current, createSet(new[] { filter("High CPU", "Average CPU", 90) }, new[] { study("Average CPU", "CPU") }));
        }

        [Test]
        public void ValidatedSetStillTravelsToTheAgent()
        {
            // The set is invalid because no item issues CPU, yet it must still serialize.
            ConfigurationSet set = createSet(new[] { filter("High CPU", "CPU") }, new[] { study("Average CPU", "CPU") });
            Assert.IsFalse(set.Valid);

            // The round trip keeps equality, the Valid verdict and the ValidationResult text, so
            // the received copy reports what the sender's did.
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, set);
                stream.Position = 0;
                var received = (ConfigurationSet)formatter.Deserialize(stream);

                Assert.AreEqual(set, received);
                Assert.IsFalse(received.Valid);
                Assert.AreEqual(set.ValidationResult.ToString(), received.ValidationResult.ToString());
            }
        }

        [Test]
        public void ConditionExpressionJoinsItsBoundsAndValues()
        {
            // The lower bound 5 and the upper bound 10 come first, then the equal values joined by
            // OR in one group, then each not-equal value. All parts are joined with AND.
            var condition = new NumberFilterConfiguration { GreaterThanOrEqual = 5, LessThanOrEqual = 10 };
            condition.EqualsTo.AddRange(new double?[] { 1, 2 });
            condition.NotEqualsTo.Add(7);

            Assert.AreEqual("(value >= 5) AND (value <= 10) AND ((value == 1) OR (value == 2)) AND (value != 7)", condition.Expression);
            // A base filter with no bounds or values renders as (TRUE).
            Assert.AreEqual("(TRUE)", new FilterConfigurationBase().Expression);
        }

        /// <summary>
        /// de-DE uses a comma as its decimal separator, yet the expression shows 0.5 and 1.5, so
        /// numbers are written independently of the current culture.
        /// </summary>
        [Test, SetCulture("de-DE")]
        public void ConditionExpressionWritesFractionsWithAPointInACommaCulture()
        {
            var condition = new NumberFilterConfiguration { GreaterThanOrEqual = 0.5 };
            condition.EqualsTo.Add(1.5);

            Assert.AreEqual("(value >= 0.5) AND (value == 1.5)", condition.Expression);
        }

        private static ConfigurationSet createSet(FilterConfigurationBase[] filters, AggregationConfiguration[] studies)
        {
            // Set id 3, named Tests, with CeFTS and no insistence on it; these values are the same
            // for every test.
            var set = new ConfigurationSet(new ConfigurationSetData(3, "Tests", AgentOperationMode.Permanently, new DayTimeFrameCollection(), BinaryDataUploadMode.CeFTS, 64, false));
            set.SetFilterAndAggregationConfiguration(filters, studies);
            set.SetActionConfiguration(new ActionConfigurationRaw[0]);
            set.SetAgentPluginConfiguration(new AgentPluginConfigurationRaw[0]);
            return set;
        }

        private static NumberFilterConfiguration filter(string name, string input, double threshold = 50)
        {
            // Each condition is a lower bound on its input, with a default threshold of 50.
            return new NumberFilterConfiguration { Name = name, Input = input, GreaterThanOrEqual = threshold };
        }

        private static AggregationConfiguration study(string name, string input)
        {
            // Every study averages its input, grouped by time with a one-minute span; the
            // remaining values are fixed.
            return new AggregationConfiguration(0, name, input, AggregationOperator.Average, AggregationGrouping.Time, TimeSpan.FromMinutes(1), 0, DataElementAttributes.Store, 3);
        }
    }
}
