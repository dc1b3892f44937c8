/*
 * Sends a user's new password hash and salt to dbo.PRV_ChangePassword and turns the procedure's
 * return code into exceptions.
 */
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	/// <returns>
	/// throw InvalidUserNameOrPasswordException if QuareviaUserKey is invalid		
	/// </returns>
	internal class DBChangePassword :DBParameterReturnStoredProcedure
	{
		#region Input class
		/// <summary>
		/// Hash and salt arrive already computed; nothing here hashes a password.
		/// </summary>
		internal class Input
		{
			public int QuareviaUserKey;
			public string NewPasswordHash;
			public string NewPasswordSalt;
		}
		#endregion	// Input class

		#region Protected 
		protected override string cmdName
		{
			get
			{
				return "dbo.PRV_ChangePassword";
			}
		}

		public DBChangePassword(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		protected override SqlParameter[] getParameters(object inputData)
		{
			var input = (Input)inputData;

			// Hash and salt are declared with an explicit VarChar type and a length of 256. The
			// user key's parameter type is inferred from its int value.
			var newPasswordHash = new SqlParameter("@NewPasswordHash", SqlDbType.VarChar, 256);
			newPasswordHash.Value = input.NewPasswordHash;

			var newPasswordSalt = new SqlParameter("@NewPasswordSalt", SqlDbType.VarChar, 256);
			newPasswordSalt.Value = input.NewPasswordSalt;

			return new[]
			       	{
			       		new SqlParameter("@QuareviaUserKey", input.QuareviaUserKey), newPasswordHash, newPasswordSalt
			       	};
		}


		/// <summary>
		/// -1 means the user key was not accepted and becomes InvalidUserNameOrPasswordException.
		/// Every other code, including success, is left to the base class.
		/// </summary>
		protected override void checkError(int nError)
		{
			if (nError == -1)
			{
				throw new InvalidUserNameOrPasswordException();
			}

			base.checkError(nError);
		}
		#endregion Protected
	}
}
