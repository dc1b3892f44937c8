/*
 * Calls dbo.PRV_ReusePassword with a user key and a password history key through the return-value
 * base, and adds two codes to the shared error mapping. There is no extractResults override, so
 * the result is whatever the base default returns.
 */
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBReusePassword : DBParameterReturnStoredProcedure
	{
		protected override string cmdName
		{
			get { return @"dbo.PRV_ReusePassword"; }
		}

		public DBReusePassword(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		internal class Input
		{
			public int QuareviaUserKey;
			public int PasswordHistoryKey;
		}

		protected override SqlParameter[] getParameters(object inputData)
		{
			Input args = (Input)inputData;
			// The two-argument SqlParameter constructor infers the SQL type from each int value.
			return new SqlParameter[]
				{
					new SqlParameter("@QuareviaUserKey", args.QuareviaUserKey),
					new SqlParameter("@PasswordHistoryKey", args.PasswordHistoryKey)
				};
		}

		protected override void checkError(int nError)
		{
			if (nError == -1)
				throw new InvalidUserNameOrPasswordException();
			else if (nError == -2)
				throw new QUAREVIAProvisioningDBException("Failed to update password.");
			base.checkError(nError);
		}
	}
}
