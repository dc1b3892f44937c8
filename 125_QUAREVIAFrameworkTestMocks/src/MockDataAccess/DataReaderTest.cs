/*
 * NUnit tests for the in-memory DataReader. They cover looking up a value by column name, moving
 * across several result sets with NextResult, and appending one reader's result sets to another's.
 */
using System.Diagnostics.CodeAnalysis;
using NUnit.Framework;

namespace QUAREVIA.Framework.Test.Mocks.MockDataAccess
{
    /// <summary>
    /// Summary description for DataReaderTest.
    /// </summary>
    [TestFixture]
    [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults")]
    [ExcludeFromCodeCoverage]
    public class DataReaderTest
    {
        [Test]
        public void TestGettingValueByName()
        {
            var reader = new DataReader();
            reader.SetColumnNames("name");
            reader.AddRow(2);
            reader.Read();
            Assert.AreEqual(2, reader["name"], "Invalid value was returned.");
        }

        [Test]
        public void TestSeveralResults()
        {
            var reader = new DataReader();
            // The reader starts with an empty result set. AddResult opens a second one, and AddRow
            // fills the newest, so the first Read finds nothing.
            reader.AddResult();
            reader.AddRow(2);

            Assert.IsFalse(reader.Read(), "Should be nothing to read");

            Assert.IsTrue(reader.NextResult());
            reader.Read();
            Assert.AreEqual(2, reader.GetInt32(0), "Invalid value returned.");

            // Only two result sets exist, so a second move fails.
            Assert.IsFalse(reader.NextResult());
        }

        [Test]
        public void TestMergingReaders()
        {
            var reader1 = new DataReader();
            reader1.AddResult();
            var reader2 = new DataReader();
            reader2.AddResult();

            // Each reader holds two result sets, its initial one and the added one, so the merged
            // reader has four. Moving from the first to the last takes three successful NextResult
            // calls.
            reader1.AppendReader(reader2);

            for (int i = 0; i < 3; i++)
            {
                Assert.IsTrue(reader1.NextResult(), "Result should be present.");
            }

            Assert.IsFalse(reader1.NextResult(), "No more results should be present.");
        }
    }
}
