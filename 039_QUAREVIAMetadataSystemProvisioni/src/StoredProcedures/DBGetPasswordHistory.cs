/*
 * Loads a user's password history. It takes the user key as a boxed Int32 and turns each row of
 * the first result set from dbo.PRV_GetPasswordHistory into a DBProcessing.PasswordInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBGetPasswordHistory : DBCursorStoredProcedure
	{
		#region Private data members

		protected override string cmdName
		{
			get { return "dbo.PRV_GetPasswordHistory"; }	// NO_I18N
		}
		#endregion

		#region Constructor

		public DBGetPasswordHistory(QUAREVIA.Framework.Service.DataAccessContract.IDataAccess dataAccess) : base(dataAccess)
		{
		}
		#endregion

		#region Public and protected methods

		protected override SqlParameter[] getParameters(Object inputData)
		{
			SqlParameter quareviaUserKey = new SqlParameter("@QUAREVIAUserKey", SqlDbType.Int);	//NO_I18N
			// Unboxes the input, so it must be a boxed Int32; a boxed long or a null fails here.
			quareviaUserKey.Value = (Int32) inputData;

			return new SqlParameter[] { quareviaUserKey };
		}
		
		/// <summary>
		/// Returns a List of PasswordInfo in row order; an empty result set gives an empty list,
		/// never null. Columns are cast directly, so a NULL in any of the four columns makes its
		/// cast throw.
		/// </summary>
		protected override Object checkResult(IDataReader reader)
		{
			List<DBProcessing.PasswordInfo> passwords = new List<DBProcessing.PasswordInfo>();

			#region Collect stored procedure execution results
			while (reader.Read())
			{
				DBProcessing.PasswordInfo pwd = new DBProcessing.PasswordInfo();
				pwd.PasswordHistoryKey = (Int32)reader["PasswordHistoryKey"];			//NO_I18N
				pwd.Hash = (String)reader["PasswordHash"];								//NO_I18N
				pwd.Salt = (String)reader["PasswordSalt"];								//NO_I18N
				pwd.NumberTimesUsed = (Int32)reader["NumberTimesUsed"];					//NO_I18N

				passwords.Add(pwd);
			}
			#endregion Collect stored procedure execution results

			return passwords;
		}
		#endregion
	}
}
