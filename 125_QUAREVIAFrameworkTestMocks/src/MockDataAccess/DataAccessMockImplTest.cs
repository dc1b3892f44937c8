/*
 * NUnit fixture for DataAccessMockImpl. Schemas and named data sets are loaded once from the test
 * assembly's embedded resources, and Clear is called before each test so that every test starts
 * from a reset mock. The tests cover ApplicationException on malformed definitions and unknown
 * data sets, schemas or fields. They also build readers from XML data sets and from a compact
 * string format, and use queued results from SetNextResult to check what ExecuteReader and
 * ExecuteNonQuery return. Expected-call checks are verified through Verify, which reports
 * mismatches as NUnit AssertionException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using NUnit.Framework;

namespace QUAREVIA.Framework.Test.Mocks.MockDataAccess
{
    /// <summary>
    /// Summary description for DataAccessMockImplTest.
    /// </summary>
    [TestFixtureAttribute]
    [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults")]
    [ExcludeFromCodeCoverage]
    public class DataAccessMockImplTest
    {
        /// <summary>
        /// A single instance is shared by every test in the fixture, so definitions loaded in
        /// fixture setup stay available to all of them.
        /// </summary>
        private readonly DataAccessMockImpl _dataAccess = new DataAccessMockImpl();

        /// <summary>
        /// Loads schemas and data sets from the test assembly
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetUp()
        {
            // Schemas are loaded before data sets. The DataSets.xml resource name is resolved
            // relative to this fixture type's namespace.
            _dataAccess.LoadSchemas(GetType().Assembly);
            using (Stream dataSetsXml = GetType().Assembly.GetManifestResourceStream(GetType(), "DataSets.xml"))
            {
                _dataAccess.LoadDataSets(dataSetsXml);
            }
        }

        [SetUp]
        public void SetUp()
        {
            // Runs before every test, so one test's results or expectations do not leak into the
            // next.
            _dataAccess.Clear();
        }

        [TestAttribute]
        public void TestLoadInvalidSchema()
        {
            var stream = new MemoryStream();
            new StreamWriter(stream).WriteLine("<something/>");
            // A fresh mock is used so the shared instance keeps its loaded schemas.
            Assert.Throws<ApplicationException>(() => new DataAccessMockImpl().LoadSchemas(stream));
        }

        [TestAttribute]
        public void TestLoadInvalidDataSet()
        {
            var stream = new MemoryStream();
            new StreamWriter(stream).WriteLine("<something/>");
            Assert.Throws<ApplicationException>(() => new DataAccessMockImpl().LoadDataSets(stream));
        }

        [TestAttribute]
        public void TestLoadDataSetNotFound()
        {
            // The name is not defined in DataSets.xml.
            Assert.Throws<ApplicationException>(() => _dataAccess.GetReaderFromXml("InvalidName"));
        }

        [TestAttribute]
        public void TestLoadSchemaNotFound()
        {
            // This data set names a schema that was never loaded.
            Assert.Throws<ApplicationException>(() => _dataAccess.GetReaderFromXml("InvalidSchemaDataset"));
        }

        [TestAttribute]
        public void TestLoadFieldNotFound()
        {
            // This data set refers to a field its schema does not declare.
            Assert.Throws<ApplicationException>(() => _dataAccess.GetReaderFromXml("DatasetWithUnknownField"));
        }

        [TestAttribute]
        public void TestGetReaderFromConfigDefaultSet()
        {
            IDataReader reader = _dataAccess.GetReaderFromXml("DatasetWithDefaults");
            reader.Read();
            // Column 0 is not set in the data set, so it takes the schema's default value.
            Assert.AreEqual("my name", reader.GetString(0));
        }

        [TestAttribute]
        public void TestGetReaderFromConfigNullSet()
        {
            // The data set marks column 0 as null, which the reader exposes as DBNull.
            IDataReader reader = _dataAccess.GetReaderFromXml("DatasetWithNull");
            reader.Read();
            Assert.IsTrue(reader.IsDBNull(0));
        }

        [TestAttribute]
        public void TestExecuteReader()
        {
            var parameterValues = new Dictionary<string, object>();
            // Queued parameter values are copied into the caller's parameters when the queued
            // result is consumed.
            parameterValues.Add("@param", 2);

            IDataReader expectedReader = _dataAccess.GetReaderFromXml("DatasetWithNull");
            _dataAccess.SetNextResult(expectedReader, parameterValues);
            // The caller's parameter starts as null. After the call it must hold 2, which shows
            // the queued values reach output-style parameters.
            var actualParams = new SqlParameter[] { new SqlParameter("@param", null) };
            // The queued reader comes back as the same instance, not a copy.
            Assert.AreSame(expectedReader, _dataAccess.ExecuteReader("hello", actualParams), "Invalid reader was returned.");
            Assert.AreEqual(2, actualParams[0].Value);
        }

        [TestAttribute]
        public void TestLoadReaderUnknownSchema()
        {
            Assert.Throws<ApplicationException>(() => _dataAccess.GetReaderFromString("UnknownSchema", ""));
        }

        [TestAttribute]
        public void TestLoadReaderFromInvalidString()
        {
            Assert.Throws<ApplicationException>(() => _dataAccess.GetReaderFromString("SomeSchema", "abracadabra"));
        }

        [TestAttribute]
        public void TestLoadEmptyReaderFromString()
        {
            // Null content still yields one row whose first column is DBNull.
            DataReader reader = _dataAccess.GetReaderFromString("EmptySchema", null);

            Assert.IsTrue(reader.Read(), "Reader should not be empty.");
            Assert.AreEqual(reader.GetValue(0), DBNull.Value, "Reader should have one DBNull value.");
        }

        [TestAttribute]
        public void TestLoadOneRecordReaderFromString()
        {
            // A single ";" gives exactly one row, so Read succeeds once and then returns false.
            DataReader reader = _dataAccess.GetReaderFromString("SomeSchema", ";");

            Assert.IsTrue(reader.Read(), "Reader should not be empty.");
            Assert.IsFalse(reader.Read(), "Reader should have one result.");
        }

        [TestAttribute]
        public void TestLoadReaderFromString()
        {
            // Rows are split on ';' and fields on ',' as Name=value pairs. The token [null]
            // becomes DBNull, and values come back as strings, so "1" rather than the integer 1.
            string content = @"Name=[null], LastName=1;
                            Name=1,      LastName=2";
            IDataReader reader = _dataAccess.GetReaderFromString("SomeSchema", content);
            Assert.IsTrue(reader.Read(), "Reader should not have exhausted.");
            Assert.IsTrue(reader.IsDBNull(0));
            Assert.AreEqual("1", reader["LastName"], "Invalid last name.");

            Assert.IsTrue(reader.Read(), "Reader should not have exhausted.");
            Assert.AreEqual("1", reader["Name"], "name.");

            Assert.IsFalse(reader.Read(), "Reader should have exhausted.");
        }

        [TestAttribute]
        public void TestNotEnoughResultsSpecified()
        {
            // No result was queued, so the call fails instead of returning a default.
            Assert.Throws<ApplicationException>(() => _dataAccess.ExecuteNonQuery(String.Empty, new SqlParameter[0]));
        }

        [TestAttribute]
        public void TestExecuteNonQuery()
        {
            // A queued integer is returned as the ExecuteNonQuery result.
            _dataAccess.SetNextResult(2, null);
            Assert.AreEqual(2, _dataAccess.ExecuteNonQuery(string.Empty, new SqlParameter[0]));
        }

        [TestAttribute]
        public void TestUnexpectedCalled()
        {
            // The expected call is "name" but "anothername" runs, so Verify must fail.
            _dataAccess.AddExpectedCall("name");
            _dataAccess.SetNextResult(0, null);
            _dataAccess.ExecuteNonQuery("anothername", new SqlParameter[0]);
            Assert.Throws<AssertionException>(() => _dataAccess.Verify());
        }

        [TestAttribute]
        public void TestVerifyParameterWrongValue()
        {
            // Same parameter name, different value (1 expected, 2 passed).
            SqlParameter expectedParam = new SqlParameter("@param", 1);
            SqlParameter[] actualParams = { new SqlParameter("@param", 2) };
            Assert.Throws<AssertionException>(() => verifyParams(expectedParam, actualParams));
        }

        [TestAttribute]
        public void TestVerifyParameterNotPassed()
        {
            // The expected parameter is not passed at all.
            Assert.Throws<AssertionException>(() => verifyParams(new SqlParameter("@param", 1), new SqlParameter[] { }));
        }

        [TestAttribute]
        public void TestVerifySuccess()
        {
            SqlParameter expectedParam = new SqlParameter("@param", 1);
            SqlParameter actualParam = new SqlParameter("@param", 1);

            // Two rounds run on the same mock without Clear in between: first through the helper,
            // then inline with equal names and values. Each must verify cleanly.
            verifyParams(expectedParam, new[] { actualParam });

            _dataAccess.AddExpectedCall("name", new SqlParameter("@param", 1));
            _dataAccess.SetNextResult(0, null);
            _dataAccess.ExecuteNonQuery("name", new SqlParameter[] { new SqlParameter("@param", 1) });
            _dataAccess.Verify();
        }

        /// <summary>
        /// Expects one call named "name" with expectedParam. It queues result 0 so ExecuteNonQuery
        /// has something to return, runs the call with actualParams, then lets Verify raise an
        /// AssertionException on any mismatch.
        /// </summary>
        private void verifyParams(SqlParameter expectedParam, SqlParameter[] actualParams)
        {
            _dataAccess.AddExpectedCall("name", expectedParam);
            _dataAccess.SetNextResult(0, null);
            _dataAccess.ExecuteNonQuery("name", actualParams);
            _dataAccess.Verify();
        }
    }
}
