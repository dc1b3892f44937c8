/*
 * Fetches a user's credentials, password policy values and password history in one call to
 * dbo.PRV_GetPasswordInfo. Unlike the classes that only supply parameters, this one overrides Run
 * and drives the command itself. It builds input, output and return-value parameters, reads the
 * history rows and closes the reader. It then checks the return code and copies the outputs into a
 * PwdOutput that is handed to SetResult. Return code -1 becomes
 * InvalidUserNameOrPasswordException.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	/// <summary>
	/// Get password for user name.
	/// </summary>
	public class DBGetPasswordInfo : DBStoredProcedure
	{
		#region Private constants
		private const string _cmdName = "dbo.PRV_GetPasswordInfo";	//NO_I18N
		#endregion Private constants
	
		#region Constructor
		public DBGetPasswordInfo(QUAREVIA.Framework.Service.DataAccessContract.IDataAccess dataAccess) : base(dataAccess)
		{
		}
		#endregion Constructor

		#region Public and Protected methods

        public override void Run(object inputData)
		{
            // The input must be the user name as a string.
            string userName = (string)inputData;

			SqlParameter _identityParameter = new SqlParameter("@UserName", SqlDbType.NVarChar);	//NO_I18N
			_identityParameter.Value = userName;
			
			SqlParameter _quareviaUserKeyParameter = new SqlParameter("@QUAREVIAUserKey", SqlDbType.Int);	//NO_I18N
			_quareviaUserKeyParameter.Direction = ParameterDirection.Output;

			SqlParameter _passwordHashParameter = new SqlParameter("@PasswordHash", SqlDbType.VarChar, 256);	//NO_I18N
			_passwordHashParameter.Direction = ParameterDirection.Output;

			SqlParameter _passwordSaltParameter = new SqlParameter("@PasswordSalt", SqlDbType.VarChar, 256);	//NO_I18N
			_passwordSaltParameter.Direction = ParameterDirection.Output;

			SqlParameter _expirationWithoutChangeDaysParameter = new SqlParameter("@ExpirationWithoutChangeDays", SqlDbType.Int);	//NO_I18N
			_expirationWithoutChangeDaysParameter.Direction = ParameterDirection.Output;

			SqlParameter _maximumTimesUsableParameter = new SqlParameter("@MaximumTimesUsable", SqlDbType.Int);	//NO_I18N
			_maximumTimesUsableParameter.Direction = ParameterDirection.Output;

			SqlParameter _minimumNumberOfAlphaCharactersParameter = new SqlParameter("@MinimumNumberOfAlphaCharacters", SqlDbType.Int);	//NO_I18N
			_minimumNumberOfAlphaCharactersParameter.Direction = ParameterDirection.Output;

			SqlParameter _minimumNumberOfNumericCharactersParameter = new SqlParameter("@MinimumNumberOfNumericCharacters", SqlDbType.Int);	//NO_I18N
			_minimumNumberOfNumericCharactersParameter.Direction = ParameterDirection.Output;

			SqlParameter _minimumNumberOfCharactersParameter = new SqlParameter("@MinimumNumberOfCharacters", SqlDbType.Int);	//NO_I18N
			_minimumNumberOfCharactersParameter.Direction = ParameterDirection.Output;
			
			// A return-value parameter is needed because Run calls ExecuteReader directly and so
			// has to read the procedure's return code itself.
			SqlParameter _ret = new SqlParameter("@ReturnValue", SqlDbType.Int);	//NO_I18N
			_ret.Direction = ParameterDirection.ReturnValue;
			// Preset to -1, the code checkError maps to InvalidUserNameOrPasswordException, so a
			// return value that is never replaced is treated as a failed lookup.
			_ret.Value = -1;

			//execute command and fill lists with results
			global::System.Collections.Generic.List<DBProcessing.PasswordInfo> passwords = new global::System.Collections.Generic.List<DBProcessing.PasswordInfo>();
			SqlParameter[] paramArray = new SqlParameter[] { _identityParameter, _quareviaUserKeyParameter, 
			    _passwordHashParameter, _passwordSaltParameter, _expirationWithoutChangeDaysParameter,
			    _maximumTimesUsableParameter, _minimumNumberOfAlphaCharactersParameter,
			    _minimumNumberOfNumericCharactersParameter, _minimumNumberOfCharactersParameter,
				_ret
			};

			#region Collect stored procedure execution results

			// Rows are read inside this using block. SqlClient fills output and return-value
			// parameters only once the reader is closed, so every parameter read comes after the
			// block.
			using (IDataReader reader = DataAccess.ExecuteReader(_cmdName, paramArray)) 
			{
				// Each row becomes one history entry; a set with no rows leaves the list empty.
				while (reader.Read())
				{
					DBProcessing.PasswordInfo pwd = new DBProcessing.PasswordInfo();
					pwd.PasswordHistoryKey = (int)reader["PasswordHistoryKey"];		//NO_I18N
					pwd.Hash = (string)reader["PasswordHash"];						//NO_I18N
					pwd.Salt = (string)reader["PasswordSalt"];						//NO_I18N
					pwd.NumberTimesUsed = (int)reader["NumberTimesUsed"];			//NO_I18N
					
					passwords.Add(pwd);
				}
			}
			#endregion Collect stored procedure execution results
			
			int nError = (int)_ret.Value;
			// Checked before any output is read, so a failed call throws before the user key cast
			// below is attempted.
			checkError(nError);

			PwdOutput pwdOutput = new PwdOutput();

			pwdOutput.UserKey = (int)_quareviaUserKeyParameter.Value;

			// A NULL hash or salt becomes "", matching the PwdOutput defaults.
			if (_passwordHashParameter.Value != global::System.DBNull.Value)
				pwdOutput.PasswordHash = (string)_passwordHashParameter.Value;
			else
				pwdOutput.PasswordHash = "";

			if (_passwordSaltParameter.Value != global::System.DBNull.Value)
				pwdOutput.PasswordSalt = (string)_passwordSaltParameter.Value;
			else
				pwdOutput.PasswordSalt = "";

			// Policy values go through NullableInt32.FromSqlValue rather than a plain int cast
			// like the one used for the user key.
			pwdOutput.ExpirationWithoutChangeDays = NullableInt32.FromSqlValue(_expirationWithoutChangeDaysParameter.Value); ;
			pwdOutput.MaximumTimesUsable = NullableInt32.FromSqlValue(_maximumTimesUsableParameter.Value);
			pwdOutput.MinimumNumberOfAlphaCharacters = NullableInt32.FromSqlValue(_minimumNumberOfAlphaCharactersParameter.Value);
			pwdOutput.MinimumNumberOfNumericCharacters = NullableInt32.FromSqlValue(_minimumNumberOfNumericCharactersParameter.Value);
			pwdOutput.MinimumNumberOfCharacters = NullableInt32.FromSqlValue(_minimumNumberOfCharactersParameter.Value);

			// After Run this is always a list, empty when no history rows came back, replacing the
			// null default.
			pwdOutput.PasswordHistory = passwords;

			// Run returns nothing, so the result reaches callers through the base class's
			// SetResult.
			SetResult(pwdOutput);
			
		}

		protected override void checkError(int nError)
		{
			if (nError == -1)
			{
				throw new InvalidUserNameOrPasswordException();
			}

			base.checkError(nError);
		}

		#endregion

		#region PwdOutput class
		/// <summary>
		/// The five policy fields start as NullableInt32.Null, and the hash and salt start as "".
		/// </summary>
		public class PwdOutput
		{
			public NullableInt32 ExpirationWithoutChangeDays = QUAREVIA.Framework.Core.Utility.NullableInt32.Null;
			public NullableInt32 MaximumTimesUsable = QUAREVIA.Framework.Core.Utility.NullableInt32.Null;
			public NullableInt32 MinimumNumberOfAlphaCharacters = QUAREVIA.Framework.Core.Utility.NullableInt32.Null;
			public NullableInt32 MinimumNumberOfNumericCharacters = QUAREVIA.Framework.Core.Utility.NullableInt32.Null;
			public NullableInt32 MinimumNumberOfCharacters = QUAREVIA.Framework.Core.Utility.NullableInt32.Null;
			public global::System.Collections.Generic.List<DBProcessing.PasswordInfo> PasswordHistory = null;
			public int UserKey;
			
			public string PasswordHash = "";
			public string PasswordSalt = "";
		}
		#endregion PwdOutput class
	}
}
