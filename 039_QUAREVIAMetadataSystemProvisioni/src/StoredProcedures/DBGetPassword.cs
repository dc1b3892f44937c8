/*
 * Reads a user's stored credentials by user name from dbo.PRV_GetPassword, which returns them in
 * output parameters. getParameters creates the parameters and keeps them in fields. extractResults
 * reads those same fields after execution, so getParameters must have run first on the same
 * instance.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBGetPassword : DBParameterReturnStoredProcedure
	{
		#region Private data members
		private SqlParameter _identityParameter;
		private SqlParameter _quareviaUserKeyParameter;
		private SqlParameter _passwordHashParameter;
		private SqlParameter _passwordSaltParameter;
        private SqlParameter _isPasswordChangeNeededParameter;
		#endregion
		
		#region Constructor
		public DBGetPassword(QUAREVIA.Framework.Service.DataAccessContract.IDataAccess dataAccess) : base(dataAccess)
		{
		}
		#endregion

		#region Protected methods
		protected override string cmdName
		{
			get { return "dbo.PRV_GetPassword"; }	//NO_I18N
		}

		protected override SqlParameter[] getParameters(object inputData)
		{
			// The input must be the user name as a string; any other type fails this cast.
			string name = (string)inputData;

			_identityParameter = new SqlParameter("@UserName", SqlDbType.NVarChar);	//NO_I18N
			_identityParameter.Value = name;
			
			_quareviaUserKeyParameter = new SqlParameter("@QUAREVIAUserKey", SqlDbType.Int);	//NO_I18N
			_quareviaUserKeyParameter.Direction = ParameterDirection.Output;

			// The hash and salt outputs are sized VarChar(256), which caps the length the
			// procedure can hand back for each.
			_passwordHashParameter = new SqlParameter("@PasswordHash", SqlDbType.VarChar, 256);	//NO_I18N
			_passwordHashParameter.Direction = ParameterDirection.Output;

			_passwordSaltParameter = new SqlParameter("@PasswordSalt", SqlDbType.VarChar, 256);	//NO_I18N
			_passwordSaltParameter.Direction = ParameterDirection.Output;

			_isPasswordChangeNeededParameter = new SqlParameter("@IsPasswordChangeNeeded", SqlDbType.Bit);	//NO_I18N
            _isPasswordChangeNeededParameter.Direction = ParameterDirection.Output;

            return new SqlParameter[] { _identityParameter, _quareviaUserKeyParameter, 
				_passwordHashParameter, _passwordSaltParameter, _isPasswordChangeNeededParameter };

		}
		
		protected override object extractResults()
		{
			PwdOutput output = new PwdOutput();

			// The key and, further down, the change-needed flag are unboxed with no DBNull check,
			// so a successful call is expected to set both.
			output.UserKey = (int)_quareviaUserKeyParameter.Value;

			// A NULL hash or salt becomes "", so PwdOutput never carries null or DBNull for them.
			if (_passwordHashParameter.Value != global::System.DBNull.Value)
				output.PasswordHash = (string) _passwordHashParameter.Value;
			else
				output.PasswordHash = "";

			if (_passwordSaltParameter.Value != global::System.DBNull.Value)
				output.PasswordSalt = (string) _passwordSaltParameter.Value;
			else
				output.PasswordSalt = "";

            output.IsPasswordChangeNeeded = (bool)_isPasswordChangeNeededParameter.Value;

			return output;
		}

		protected override void checkError(int nError)
		{
			// Return code -1 is reported as InvalidUserNameOrPasswordException; every other code
			// is left to the base check.
			if (nError == -1)
			{
				throw new InvalidUserNameOrPasswordException();
			}

			base.checkError(nError);
		}

		#endregion

        #region PwdOutput class
        /// <summary>
        /// Result object built fresh by extractResults on each call.
        /// </summary>
        public class PwdOutput
        {
            public int UserKey;
            public bool IsPasswordChangeNeeded;
            public string PasswordHash = "";
            public string PasswordSalt = "";
        }
		#endregion PwdOutput class
	}
}
