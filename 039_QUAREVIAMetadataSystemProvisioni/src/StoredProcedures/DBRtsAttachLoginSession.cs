/*
 * Attaches an existing login session, identified by its key and token, to a system by calling
 * dbo.PRV_RTSAttachLoginSession1x19 through the return-value base. getParameters creates the
 * @ReplacedRTSSystemKey output and keeps it in a field, and extractResults reads it after
 * execution. The result is that key as an int, or null when the procedure returns NULL. Return
 * code -2 becomes SessionAlreadyAttachedException, and other codes fall through to the shared
 * mapping.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBRtsAttachLoginSession : DBParameterReturnStoredProcedure
	{
		#region Class-specific declarations

		internal class Input
		{
			public int LoginSessionKey;
			public Guid LoginSessionToken;
			public int RTSSystemKey;
		}

		#endregion

		protected override string cmdName
		{
			get { return "dbo.PRV_RTSAttachLoginSession1x19";  }
		}

		public DBRtsAttachLoginSession(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		protected override SqlParameter[] getParameters(object inputData)
		{
			Input args = (Input)inputData;
			SqlParameter prmLoginSessionKey = new SqlParameter("@LoginSessionKey", SqlDbType.Int);
			prmLoginSessionKey.Value = args.LoginSessionKey;
			SqlParameter prmLoginSessionToken = new SqlParameter("@LoginSessionToken", SqlDbType.UniqueIdentifier);
			prmLoginSessionToken.Value = args.LoginSessionToken;
			SqlParameter prmRTSSystemKey = new SqlParameter("@RTSSystemKey", SqlDbType.Int);
			prmRTSSystemKey.Value = args.RTSSystemKey;
			_replacedRTSSystemKey = new SqlParameter("@ReplacedRTSSystemKey", SqlDbType.Int);
			_replacedRTSSystemKey.Direction = ParameterDirection.Output;
			return new SqlParameter[] { prmLoginSessionKey, prmLoginSessionToken, prmRTSSystemKey, _replacedRTSSystemKey };
		}

		protected override void checkError(int nError)
		{
			if (nError == -2) 
				throw new SessionAlreadyAttachedException();
			base.checkError(nError);
		}

		private SqlParameter _replacedRTSSystemKey;

		protected override object extractResults()
		{
			// DBNull is turned into a plain null so that callers test a single value instead of
			// DBNull.
			if (_replacedRTSSystemKey.Value == DBNull.Value)
				return null;
			return (int)_replacedRTSSystemKey.Value;
		}
	}
}
