/*
 * Opens a login session by calling dbo.PRV_CreateLoginSession_1x19 directly from an overridden
 * Run, not through getParameters. Run builds six input parameters, four output parameters and one
 * return-value parameter, then executes them with ExecuteScalar. It passes the return code to
 * checkError and only afterwards copies the output parameters into an Output struct, which it
 * hands to SetResult. checkError turns -4 and -6 into specific exceptions and leaves every other
 * code to the base class.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Metadata.System.Provisioning.DB.Exceptions;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBCreateLoginSession : DBStoredProcedure
	{
		private const string _cmdName = "dbo.PRV_CreateLoginSession_1x19";

		#region Input/Output classes
		/// <summary>
		/// Input and Output are structs, so the cast in Run unboxes a copy of the caller's Input.
		/// </summary>
		public struct Input
		{
			public int UserKey;
			public int SystemKey;
			public NullableInt32 VersioningKey;
			public string IpAddress;
			public string MachineName;
			public string ExternalSessionKey;
		}

		public struct Output
		{
			public int LoginSessionKey;
			public Guid LoginSessionToken;
			public string SystemName;
			public short SystemTypeCd;
		}
		#endregion

		#region Constructor
		public DBCreateLoginSession(IDataAccess dataAccess)
			: base( dataAccess )
		{
		}
		#endregion

		#region Overridden 
		/// <summary>
		/// Holds the Input passed to the most recent Run.
		/// </summary>
		Input _inputData;
		public override void Run( object inputData )
		{
			// The base Run is called first with the same input, before any parameter is built.
			base.Run( inputData );

			_inputData = (Input)inputData;
			{
				SqlParameter pUserKey = new SqlParameter("@QUAREVIAUserKey", SqlDbType.Int);
				pUserKey.Direction = ParameterDirection.Input;
				pUserKey.Value = _inputData.UserKey;

				SqlParameter paramSystemKey = new SqlParameter("@SystemKey", SqlDbType.Int);
				paramSystemKey.Direction = ParameterDirection.Input;
				paramSystemKey.Value = _inputData.SystemKey;

				SqlParameter pVersioningKey = new SqlParameter("@VersioningKey", SqlDbType.Int);
				pVersioningKey.Direction = ParameterDirection.Input;
				pVersioningKey.Value = _inputData.VersioningKey.ToSqlValue();

				var pIpAddressParam = new SqlParameter("@IPAddress", SqlDbType.NVarChar);
				pIpAddressParam.Direction = ParameterDirection.Input;
				pIpAddressParam.Value = _inputData.IpAddress;

				var pMachineNameParam = new SqlParameter("@MachineName", SqlDbType.NVarChar);
				pMachineNameParam.Direction = ParameterDirection.Input;
				pMachineNameParam.Value = _inputData.MachineName;

				var pExternalSessionKeyParam = new SqlParameter("@ExternalSessionKey", SqlDbType.NVarChar);
				pExternalSessionKeyParam.Direction = ParameterDirection.Input;
				pExternalSessionKeyParam.Value = _inputData.ExternalSessionKey;

				// The output parameters get placeholder values. The procedure's assignments
				// replace them, and only the values read after execution are used.
				SqlParameter pLoginSessionKey = new SqlParameter("@LoginSessionKey", SqlDbType.Int);
				pLoginSessionKey.Direction = ParameterDirection.Output;
				pLoginSessionKey.Value = 0;

				SqlParameter pLoginSessionToken = new SqlParameter("@LoginSessionToken", SqlDbType.UniqueIdentifier);
				pLoginSessionToken.Direction = ParameterDirection.Output;
				pLoginSessionToken.Value = 0;

				SqlParameter pSystemName = new SqlParameter("@SystemName", SqlDbType.NVarChar, 255);
				pSystemName.Direction = ParameterDirection.Output;
				pSystemName.Value = "";

				var pSystemType = new SqlParameter("@SystemTypeCd", SqlDbType.SmallInt);
				pSystemType.Direction = ParameterDirection.Output;

				// The status code comes back through this return-value parameter; the scalar
				// result of ExecuteScalar is not used.
				SqlParameter pReturn = new SqlParameter("@ReturnResult", SqlDbType.Int);
				pReturn.Direction = ParameterDirection.ReturnValue;
				pReturn.Value = 0;

				SqlParameter[] p = new SqlParameter[] {
											pUserKey,
											paramSystemKey,
											pVersioningKey,
											pIpAddressParam,
											pMachineNameParam,
											pExternalSessionKeyParam,

											pLoginSessionKey,
											pLoginSessionToken,
											pSystemName,pSystemType,
											pReturn
				};

				DataAccess.ExecuteScalar(_cmdName, p);
				// The return code is read and checked before any output is cast, so a code that
				// checkError rejects is raised first, before any output is touched.
				int nError = (int)pReturn.Value;

				checkError(nError);

				Output output = new Output();
				// The casts expect every output to have been assigned. The SmallInt output unboxes
				// as short.
				output.LoginSessionKey = (int)pLoginSessionKey.Value;
				output.LoginSessionToken = (Guid)pLoginSessionToken.Value;
				output.SystemName = (string)pSystemName.Value;
				output.SystemTypeCd = (short)pSystemType.Value;

				SetResult(output);
			}
		}

		/// <summary>
		/// -4 raises DBAlreadyLogInException and -6 raises ServiceDisabledException; every other
		/// code, including 0, goes to the base class.
		/// </summary>
		protected override void checkError( int nError )
		{
			switch ( nError )
			{
				case -4:
					throw new DBAlreadyLogInException();
				case -6:
					throw new ServiceDisabledException();
				default:
					base.checkError( nError );
					break;
			}
		}
		#endregion
	}

}
