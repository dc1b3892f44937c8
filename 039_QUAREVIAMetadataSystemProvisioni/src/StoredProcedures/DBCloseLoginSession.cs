/*
 * Closes a login session through dbo.PRV_CloseLoginSession_1x19. getParameters maps the Input
 * fields to SQL parameters, sending DBNull for any optional value that is not set, and keeps the
 * @RTSSystemKey output parameter in a field. extractResults reads that field after execution, and
 * checkError maps the procedure's status codes to exceptions. Because the output parameter is held
 * as instance state, getParameters must run before extractResults on the same object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Metadata.System.Provisioning.DB.Domain;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	/// <returns>
	///   0	, success
	///   -101, session is not active
	///   -102, session not exists
	///   -103, user key does not match to session
	/// </returns>
	internal class DBCloseLoginSession : DBParameterReturnStoredProcedure
	{
		#region Input & Output classes
		/// <summary>
		/// Only LoginSessionKey and LogoutReasonCode are always sent as values; the nullable
		/// members are sent as DBNull when they have no value.
		/// </summary>
		internal class Input
		{
			public int LoginSessionKey;
			public Guid? LoginSessionToken;
			public LogoutReasonCode LogoutReasonCode;

			public int? UserKey;
			public int? SystemKey;
		}

		/// <summary>
		/// RTSSystemKey stays null when the procedure leaves the output as DBNull.
		/// </summary>
		internal class Output
		{
			public int? RTSSystemKey;
		}
		#endregion

		#region Constructor
		public DBCloseLoginSession( IDataAccess dataAccess ) : base( dataAccess )
		{
		}
		#endregion

		#region Protected
		#region DBStoredProcedure members
		protected override string cmdName { get { return "dbo.PRV_CloseLoginSession_1x19"; } }

		protected override SqlParameter[] getParameters( object inputData )
		{
			Input input = (Input)inputData;

			SqlParameter userToken = new SqlParameter("@LoginSessionToken", SqlDbType.UniqueIdentifier);
			{
				if (input.LoginSessionToken.HasValue)
				{
					userToken.Value = input.LoginSessionToken.Value;
				}
				else
				{
					userToken.Value = DBNull.Value;
				}
			}

			SqlParameter userKey = new SqlParameter("@UserKey", SqlDbType.Int);
			{
				if (input.UserKey.HasValue)
				{
					userKey.Value = input.UserKey.Value;
				}
				else
				{
					userKey.Value = DBNull.Value;
				}
			}

			SqlParameter systemKey = new SqlParameter("@SystemKey", SqlDbType.Int);
			{
				if (input.SystemKey.HasValue)
				{
					systemKey.Value = input.SystemKey.Value;
				}
				else
				{
					systemKey.Value = DBNull.Value;
				}
			}

			_rtsSystemKey = new SqlParameter("@RTSSystemKey", SqlDbType.Int);
			{
				_rtsSystemKey.Direction = ParameterDirection.Output;
			}

			// @LogoutReasonCd is bound from the enum value, so SqlClient infers its type from the
			// enum's underlying integer type.
			return new SqlParameter[] {
										new SqlParameter("@LoginSessionKey", input.LoginSessionKey),
										new SqlParameter("@LogoutReasonCd", input.LogoutReasonCode),
										userToken,
										userKey,
										systemKey,
										_rtsSystemKey,
			};
		}

		protected override object extractResults()
		{
			Output o = new Output();
			{
				if ( !Convert.IsDBNull( _rtsSystemKey.Value ) )
				{
					o.RTSSystemKey = (int?)_rtsSystemKey.Value;
				}
			}

			return o;
		}

		/// <summary>
		/// -103 and -104 share the same ProvisioningException. 0 is the only code that returns
		/// normally. Any unlisted code, positive or negative, becomes a generic
		/// QUAREVIAProvisioningDBException without calling the base class.
		/// </summary>
		protected override void checkError( int nError )
		{
			switch ( nError )
			{
				case -101: throw new SessionNotActiveException();
				case -102: throw new SessionNotFoundException();
				case -103:
				case -104: throw new ProvisioningException( "Session does not belong to the user" );
				default:
					throw new QUAREVIAProvisioningDBException();
				case 0:
					return;
			}
		}
		#endregion
		#endregion


		/// <summary>
		/// Set by getParameters and read by extractResults; it is null until getParameters has run.
		/// </summary>
		private SqlParameter _rtsSystemKey;
	}
}
