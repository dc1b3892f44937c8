/*
 * Registers a machine as a system of a given type for a user by calling dbo.PRV_RegisterSystem,
 * and stores the new key from the @SystemKey output as the result. It builds its own return
 * parameter and calls the data access layer directly instead of going through the base wrappers. A
 * SQL Server constraint violation becomes a missing-system-type error. Specific negative return
 * codes map to provisioning exceptions before the shared base mapping runs.
 */
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBRegisterSystem : DBStoredProcedure
	{
		private const string _cmdName = @"dbo.PRV_RegisterSystem";

		public DBRegisterSystem(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		public override void Run(object inputData)
		{
			// Resets Result to null so that a run which throws leaves no key from an earlier run.
			base.Run(inputData);
			Input args = (Input)inputData;

			SqlParameter prmQuareviaUserKey = new SqlParameter(@"@UserKey", SqlDbType.Int);
			prmQuareviaUserKey.Value = args.UserKey;

			SqlParameter prmQuareviaSystemTypeCode = new SqlParameter(@"@SystemTypeCd", SqlDbType.Int);
			prmQuareviaSystemTypeCode.Value = args.SystemTypeCd;

			SqlParameter prmMachineName = new SqlParameter(@"@MachineName", SqlDbType.NVarChar);
			prmMachineName.Value = args.MachineName;

			SqlParameter prmOutServerKey = new SqlParameter(@"@SystemKey", SqlDbType.Int);
			prmOutServerKey.Direction = ParameterDirection.Output;
			prmOutServerKey.Value = -1;

			SqlParameter prmReturnResult = new SqlParameter(@"@ReturnResult", SqlDbType.Int);
			prmReturnResult.Direction = ParameterDirection.ReturnValue;
			prmReturnResult.Value = -1;

			SqlParameter[] prms = new SqlParameter[] { prmQuareviaUserKey, prmQuareviaSystemTypeCode, prmMachineName, prmOutServerKey, prmReturnResult };

			try
			{
				_dataAccess.ExecuteNonQuery(_cmdName, prms);
			}
			catch (SqlException ex)
			{
				// 547 is SQL Server's constraint-conflict error number, and here it is reported as
				// an unknown system type.
				if (ex.Number == 547)
				{
					throw new SystemTypeNotFoundException();
				}
				throw;
			}
			if (prmReturnResult.Value != null)
			{
				checkError((int)prmReturnResult.Value);
			}

			SetResult(prmOutServerKey.Value);
		}

		public struct Input
		{
			public int UserKey;
			public int SystemTypeCd;
			public string MachineName;
		}

		protected override void checkError(int nError)
		{
			switch (nError)
			{
				case -114:
					throw new SystemCanNotBeAutoRegisteredException();
				case -1:
					throw new InvalidUserNameOrPasswordException();
				case -2:
					throw new SystemTypeNotFoundException();
				case -3:
					throw new NotAuthorizedException();
			}

			base.checkError(nError);
		}
	}
}
