/*
 * Asks dbo.PRV_GetPasswordChangeNeeded whether the user of a login session must change password,
 * identifying the session by the key and token in an Input. getParameters keeps the Bit output
 * parameter in a field that extractResults reads after execution. Return code -1 becomes
 * SessionNotFoundException.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    class DBGetPasswordChangeNeeded : DBParameterReturnStoredProcedure
    {
        #region Nested Classes		
		internal class Input
		{
            public Int32 LoginSessionKey;
            public Guid LoginSessionToken;
		}
		
		#endregion
		
        #region Query statement / Params
        #region Private data members
        private SqlParameter _isPasswordChangeNeeded;

        protected override string cmdName
        {
            get { return "dbo.PRV_GetPasswordChangeNeeded"; }	//NO_I18N
        }
		#endregion
		
		#region Constructor

		public DBGetPasswordChangeNeeded(QUAREVIA.Framework.Service.DataAccessContract.IDataAccess dataAccess) : base(dataAccess)
		{
		}
		#endregion
		
		#region Protected methods

		protected override SqlParameter[] getParameters(object inputData)
		{
		    Input input = (Input)inputData;
			SqlParameter _loginSessionKeyParameter = new SqlParameter("@LoginSessionKey", SqlDbType.Int);
		    _loginSessionKeyParameter.Value = input.LoginSessionKey;
		    
		    SqlParameter _loginSessionTokenParameter = new SqlParameter("@LoginSessionToken", SqlDbType.UniqueIdentifier);
		    _loginSessionTokenParameter.Value = input.LoginSessionToken;
		    
		    // Kept in a field, unlike the two inputs, because extractResults must read it after
		    // the command has run.
		    _isPasswordChangeNeeded = new SqlParameter("@IsPasswordChangeNeeded", SqlDbType.Bit);
		    _isPasswordChangeNeeded.Direction = ParameterDirection.Output;
			
		    return new SqlParameter[]	{ _loginSessionKeyParameter, _loginSessionTokenParameter, _isPasswordChangeNeeded };
		}
		
		protected override void checkError(int nError)
		{
			if (nError == -1)
			{
			    throw new SessionNotFoundException();
			}

			base.checkError(nError);
		}
		
		/// <summary>
		/// Returns the output value boxed and unconverted: a bool, or DBNull.Value if the procedure
		/// left it NULL, so callers must cast or test it themselves.
		/// </summary>
		protected override object extractResults()
		{
		    return _isPasswordChangeNeeded.Value;
		}	
		#endregion
						
		#endregion
    }
}
