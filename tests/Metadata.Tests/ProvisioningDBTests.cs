using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using NUnit.Framework;
using QUAREVIA.Framework.Test.Mocks.MockDataAccess;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Metadata.System.Provisioning.DB;

namespace Metadata.Tests
{
    /// <summary>
    /// The provisioning DB layer (039) over the program's own data access of 125, which records the
    /// stored procedures called with their parameters and hands back the return and output values
    /// it is given; no SQL Server is needed.
    /// </summary>
    [TestFixture]
    public class ProvisioningDBTests
    {
        [Test]
        public void DQEventAndItsTaskAreRecordedThroughTheirStoredProcedures()
        {
            var dataAccess = new DataAccessMockImpl();
            var db = new DBProcessing(dataAccess);
            dataAccess.SetNextResult(0, new Dictionary<string, object> { { "@ReturnValue", 0 }, { "@DQEventHistoryKey", 77 } });
            dataAccess.SetNextResult(0, new Dictionary<string, object> { { "@ReturnValue", 0 }, { "@TaskKey", 5001 } });

            Assert.AreEqual(77, db.LogDQEvent("ops", "manual fix"));
            // A system key of 0 and a missing entity key go to the database as NULL.
            Assert.AreEqual(5001, db.StartTask(0, 77, 3, null));

            dataAccess.AddExpectedCall("dbo.PRV_LogDQEvent",
                new SqlParameter("@UserName", "ops"), new SqlParameter("@ActionNote", "manual fix"));
            dataAccess.AddExpectedCall("dbo.PRV_StartTask",
                new SqlParameter("@SystemKey", DBNull.Value), new SqlParameter("@TaskTypeCd", 3),
                new SqlParameter("@DQEventHistoryKey", 77), new SqlParameter("@EntityKey", DBNull.Value));
            dataAccess.Verify();
        }

        [Test]
        public void EventOfAnUnknownTaskIsRefused()
        {
            var dataAccess = new DataAccessMockImpl();
            dataAccess.SetNextResult(0, new Dictionary<string, object> { { "@ReturnResult", -108 } });

            Assert.Throws<TaskNotFoundException>(() => new DBProcessing(dataAccess).ReportTaskEvent(9, "Loaded", null));
        }
    }
}
