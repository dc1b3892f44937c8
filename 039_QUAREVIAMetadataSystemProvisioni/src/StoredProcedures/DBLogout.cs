/*
 * Ends a login session by calling dbo.PRV_Logout directly through the data access layer's
 * ExecuteScalar, so the base class's logging and exception wrapping are not used. Run takes an
 * Input with the session key and token and stores the procedure's return value as the result. It
 * does not check that value, so callers must inspect Result themselves.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBLogout : DBStoredProcedure
	{
		private const string _cmdName = @"dbo.PRV_Logout";

		public DBLogout(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		public override void Run(object inputData)
		{
			DBLogout.Input args = (DBLogout.Input)inputData;
			SqlParameter prmSessionID = new SqlParameter("@LoginSessionKey", SqlDbType.Int);
			prmSessionID.Direction = ParameterDirection.Input;
			prmSessionID.Value = args.SessionID;
			SqlParameter prmSessionToken = new SqlParameter("@LoginSessionToken", SqlDbType.UniqueIdentifier);
			prmSessionToken.Direction = ParameterDirection.Input;
			prmSessionToken.Value = args.SessionToken;
			SqlParameter prmServerID = new SqlParameter("@RTSSystemKey", SqlDbType.Int);
			prmServerID.Direction = ParameterDirection.Output;
			SqlParameter prmReturnValue = new SqlParameter("@ReturnValue", SqlDbType.Int);
			prmReturnValue.Direction = ParameterDirection.ReturnValue;
			prmReturnValue.Value = 0;
			SqlParameter[] prms = new SqlParameter[] { prmSessionID, prmSessionToken, prmServerID, prmReturnValue };

			_dataAccess.ExecuteScalar(_cmdName, prms);
			// Result is the boxed return code. No checkError mapping runs here, unlike the
			// procedures built on the return-value base.
			SetResult(prmReturnValue.Value);
		}

		public class Input
		{
			public int SessionID;
			public Guid SessionToken;
		}
	}
}
