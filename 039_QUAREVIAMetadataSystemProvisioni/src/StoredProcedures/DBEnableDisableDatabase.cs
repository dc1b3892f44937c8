/*
 * Wraps the enable/disable-database stored procedure. getParameters turns an Input into four typed
 * input parameters, and checkResult returns the first column of the first row the procedure
 * selects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    public class DBEnableDisableDatabase : DBCursorStoredProcedure
    {
        protected override string cmdName { get { return "dbo.TPM_EnableDisableDatabase"; } }

        internal class Input
        {
            public bool ExpectedIsDisabledState { get; set; }
            public string UserName { get; set; }
            public string Reason { get; set; }

            public Input(bool expectedIsDisabledState, string userName, string reason)
            {
                ExpectedIsDisabledState = expectedIsDisabledState;
                UserName = userName;           
                Reason = reason;
            }
        }

        public DBEnableDisableDatabase(IDataAccess dataAccess) : base(dataAccess)
        {}

        protected override SqlParameter[]getParameters(object inputData)
        {
            // A non-Input argument yields null here, and the first property read below then throws
            // NullReferenceException.
            var enableDisableInfo = inputData as Input;

            SqlParameter expectedIsDisabledState = new SqlParameter("@ExpectedIsDisabledState", SqlDbType.Bit)
            {Value = enableDisableInfo.ExpectedIsDisabledState, Direction = ParameterDirection.Input};

            SqlParameter userName = new SqlParameter("@UserName", SqlDbType.VarChar, 100)
            {Value = enableDisableInfo.UserName, Direction = ParameterDirection.Input};

            SqlParameter reason = new SqlParameter("@Reason", SqlDbType.VarChar, 200)
            {Value = enableDisableInfo.Reason, Direction = ParameterDirection.Input};

            // @OutputType is sent as 1 on every call; Input offers no way to change it.
            SqlParameter outputType = new SqlParameter("@OutputType", SqlDbType.TinyInt)
            { Value = 1, Direction = ParameterDirection.Input };

            return new[] { expectedIsDisabledState, userName, reason, outputType };
        }

        /// <summary>
        /// A null reader raises ArgumentException and an empty result raises a plain Exception.
        /// Otherwise only the first row's first column is returned, and any further rows are not
        /// read.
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
