/*
 * Wraps the force-enable-database stored procedure: the input is a user name string, and the
 * result is the first column of the first returned row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    internal class DBForceEnableDatabase : DBCursorStoredProcedure
    {
        protected override string cmdName { get { return "dbo.TPM_ForceEnableDatabase"; } }

        public DBForceEnableDatabase(IDataAccess dataAccess) : base(dataAccess)
        {}

        protected override SqlParameter[]getParameters(object inputData)
        {
            // A non-string argument yields null, which is passed on as the parameter value rather
            // than rejected here.
            var userName = inputData as string;

            SqlParameter outermostUserNameParam = new SqlParameter("@UserName", SqlDbType.VarChar, 100)
            {Value = userName, Direction = ParameterDirection.Input};

            // Sent as an input with a fixed value of true on every call.
            SqlParameter isDisabledOutput = new SqlParameter("@IsDisabledOutput", SqlDbType.Bit)
            {Value = true, Direction = ParameterDirection.Input};

            return new[] { outermostUserNameParam, isDisabledOutput };
        }

        /// <summary>
        /// A null reader or an empty result throws; otherwise the first row's first column is
        /// returned.
        /// </summary>
        protected override object checkResult(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentException("IDataReader implementation cannot be null");

            if (!reader.Read())
                throw new Exception("Cannot read data from IDataReader");

            return reader[0];
        }
    }
}
