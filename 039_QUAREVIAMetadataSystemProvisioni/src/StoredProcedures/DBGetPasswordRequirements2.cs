/*
 * Reads the five password-policy values for a user from the output parameters of
 * dbo.PRV_GetPasswordRequirements2. getParameters takes an InputData, sends its NullableInt32 user
 * key through ToSqlValue, and keeps the input and all output parameters in fields. extractResults
 * reads those fields back into a PasswordRequirementsOutput, so the two must run in that order on
 * the same instance. checkError is not overridden here, so return codes go to the base check
 * unchanged.
 */
using System.Data.SqlClient;
using System.Data;

using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    public class DBGetPasswordRequirements2 : DBParameterReturnStoredProcedure
    {
        #region PasswordRequirementsOutput class
        /// <summary>
        /// Each field is filled from the matching output parameter by NullableInt32.FromSqlValue.
        /// </summary>
        public class PasswordRequirementsOutput
		{
			public NullableInt32 ExpirationWithoutChangeDays;
			public NullableInt32 MaximumTimesUsable;
			public NullableInt32 MinimumNumberOfAlphaCharacters;
			public NullableInt32 MinimumNumberOfNumericCharacters;
			public NullableInt32 MinimumNumberOfCharacters;
		}
		#endregion PasswordRequirementsOutput class
        
        #region InputData class
        internal class InputData
		{
			/// <summary>
			/// The only input field; getParameters converts it with ToSqlValue before sending it.
			/// </summary>
			public NullableInt32 UserKey;
		}
 		#endregion InputData class   
		
		#region Private data members
		/// <summary>
		/// Reassigned on every getParameters call, so extractResults always reflects the most
		/// recent call on this instance.
		/// </summary>
		private SqlParameter _quareviaUserKeyParameter;
		private SqlParameter _expirationWithoutChangeDaysParameter;
		private SqlParameter _maximumTimesUsableParameter;
		private SqlParameter _minimumNumberOfAlphaCharactersParameter;
		private SqlParameter _minimumNumberOfNumericCharactersParameter;
		private SqlParameter _minimumNumberOfCharactersParameter;
		private InputData _inputData;
        #endregion Private data members

        #region Constructor
        public DBGetPasswordRequirements2(QUAREVIA.Framework.Service.DataAccessContract.IDataAccess dataAccess) : base(dataAccess) 
        {
        }        
        #endregion Constructor
        
        #region Protected methods        
        protected override string cmdName
        {
            get { return "dbo.PRV_GetPasswordRequirements2"; }	//NO_I18N
        }

        protected override SqlParameter[] getParameters(object inputData)
        {
			// The input must be an InputData; any other type fails this cast.
			_inputData = (InputData)inputData;
			
            _quareviaUserKeyParameter = new SqlParameter("@QuareviaUserKey", SqlDbType.Int);
            // ToSqlValue turns the NullableInt32 into the value the SqlParameter is given.
            _quareviaUserKeyParameter.Value = _inputData.UserKey.ToSqlValue();
			
			_expirationWithoutChangeDaysParameter = new SqlParameter("@ExpirationWithoutChangeDays", SqlDbType.Int);	//NO_I18N
			_expirationWithoutChangeDaysParameter.Direction = ParameterDirection.Output;

			_maximumTimesUsableParameter = new SqlParameter("@MaximumTimesUsable", SqlDbType.Int);	//NO_I18N
			_maximumTimesUsableParameter.Direction = ParameterDirection.Output;

			_minimumNumberOfAlphaCharactersParameter = new SqlParameter("@MinimumNumberOfAlphaCharacters", SqlDbType.Int);	//NO_I18N
			_minimumNumberOfAlphaCharactersParameter.Direction = ParameterDirection.Output;

			_minimumNumberOfNumericCharactersParameter = new SqlParameter("@MinimumNumberOfNumericCharacters", SqlDbType.Int);	//NO_I18N
			_minimumNumberOfNumericCharactersParameter.Direction = ParameterDirection.Output;

			_minimumNumberOfCharactersParameter = new SqlParameter("@MinimumNumberOfCharacters", SqlDbType.Int);	//NO_I18N
			_minimumNumberOfCharactersParameter.Direction = ParameterDirection.Output;

			return new SqlParameter[] { _quareviaUserKeyParameter,
										_expirationWithoutChangeDaysParameter,
										_maximumTimesUsableParameter,
										_minimumNumberOfAlphaCharactersParameter,
										_minimumNumberOfNumericCharactersParameter,
										_minimumNumberOfCharactersParameter };
        }

		/// <summary>
		/// Builds a new result from the output parameters saved by getParameters, converting each
		/// with NullableInt32.FromSqlValue rather than casting to int.
		/// </summary>
		protected override object extractResults()
		{
			PasswordRequirementsOutput output = new PasswordRequirementsOutput();
			output.ExpirationWithoutChangeDays = QUAREVIA.Framework.Core.Utility.NullableInt32.FromSqlValue(_expirationWithoutChangeDaysParameter.Value);
			output.MaximumTimesUsable = QUAREVIA.Framework.Core.Utility.NullableInt32.FromSqlValue(_maximumTimesUsableParameter.Value);
			output.MinimumNumberOfAlphaCharacters = QUAREVIA.Framework.Core.Utility.NullableInt32.FromSqlValue(_minimumNumberOfAlphaCharactersParameter.Value);
			output.MinimumNumberOfNumericCharacters = QUAREVIA.Framework.Core.Utility.NullableInt32.FromSqlValue(_minimumNumberOfNumericCharactersParameter.Value);
			output.MinimumNumberOfCharacters = QUAREVIA.Framework.Core.Utility.NullableInt32.FromSqlValue(_minimumNumberOfCharactersParameter.Value);
			return output;
		}
        #endregion
    }
}
