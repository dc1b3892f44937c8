/*
 * Base for the provisioning stored procedure wrappers: it holds the data access object, the result
 * of the last Run, and the shared mapping of negative return codes to provisioning exceptions.
 * Subclasses override Run and checkError and call SetResult. executeNonQuery and executeScalar run
 * a procedure with parameter logging and turn a SqlException into a provisioning exception. They
 * try UserSqlExceptionResolution first and fall back to a generic QUAREVIAProvisioningDBException.
 * logParameters writes inputs before the call at debug level and all parameters after it at info
 * level, masking any parameter whose name contains password.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Framework.Service.DataAccessLayerContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server
{
	public abstract class DBStoredProcedure
	{
		public const int SESSION_NOT_ACTIVE = -101;
		public const int SESSION_NOT_FOUND = -102;
		public const int SYSTEM_NOT_FOUND = -104;
		public const int USER_NOT_FOUND = -105;
		public const int SEAT_NOT_FOUND = -106;
		protected readonly IDataAccess _dataAccess;
		public IDataAccess DataAccess
		{
			get { return _dataAccess; }
		}
		private object _result;
		protected void SetResult(object result)
		{
			_result = result;
		}

		public DBStoredProcedure(IDataAccess dataAccess)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(dataAccess, "dataAccess");
			_dataAccess = dataAccess;
		}

		/// <summary>
		/// Only clears the previous result, so subclasses that call it first start each run with
		/// Result set to null.
		/// </summary>
		public virtual void Run(object inputData)
		{
			_result = null;
		}

		public virtual object Result
		{
			get { return _result; }
		}

		/// <summary>
		/// Handles the common errors returned by RTS.
		/// </summary>
		/// <param name="nError">The error returned by stored procedure.</param>
		protected virtual void checkError(int nError)
		{
			switch (nError)
			{
				case SESSION_NOT_ACTIVE:
					throw new SessionNotActiveException();
				case SESSION_NOT_FOUND:
					throw new SessionNotFoundException();
				case SYSTEM_NOT_FOUND:
					throw new SystemNotFoundException();
				case SEAT_NOT_FOUND:
					throw new NotAuthorizedException();
				// Any other negative code, such as -105, throws the generic provisioning
				// exception, while zero and positive codes return normally.
				default:
					if (nError < 0) 
						throw new QUAREVIAProvisioningDBException();
					break;
			}
		}

		/// <summary>
		/// Safe version of DataAccess.ExecuteNonQuery, handles SqlExceptions and wraps them as the exceptions specific for Provisioning
		/// </summary>
		/// <param name="cmdName"></param>
		/// <param name="prms"></param>
		protected void executeNonQuery(string cmdName, SqlParameter[] prms)
		{
			try
			{
				// The inner call logs and rethrows, so a SqlException then reaches the catch below
				// to be translated.
				executeNonQueryNoSecurityCheck(cmdName, prms);
			}
			catch (SqlException ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error("SQL Exception: {0}", ex);
				}

				Exception provEx = UserSqlExceptionResolution.GetUserSqlException(ex);

				if (provEx == null)
				{
					provEx = new QUAREVIAProvisioningDBException(ex.Message);
				}

				throw provEx;
			}
		}

		protected void executeNonQueryNoSecurityCheck(string cmdName, SqlParameter[] prms) 
		{
			try 
			{
				logParameters(cmdName, prms, true);
				_dataAccess.ExecuteNonQuery(cmdName, prms);
				logParameters(cmdName, prms, false);
			} 
			catch ( Exception ex ) 
			{
				Log.Error("Exception while executing {0}: {1}",cmdName,ex);
				throw;
			}
		}

        /// <summary>
		/// Safe version of DataAccess.ExecuteScalar, handles SqlExceptions and wraps then as the exceptions specific for Provisioning
		/// </summary>
		/// <param name="cmdName"></param>
		/// <param name="prms"></param>
		/// <returns></returns>
		protected object executeScalar(string cmdName, SqlParameter[] prms) 
		{
			object result = null;
			try 
			{
				// The nested try lets the inner catch log every exception while the outer catch
				// translates only SqlException.
				try 
				{
					logParameters(cmdName, prms, true);
					result = _dataAccess.ExecuteScalar(cmdName, prms);
					logParameters(cmdName, prms, false);
				} 
				catch (Exception ex) 
				{
					Log.Error("Exception while executing {0}: {1}",cmdName,ex);
					throw;
				}
			} 
			catch (SqlException ex) 
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error("SQL Exception: {0}", ex);
				}

				Exception provEx = UserSqlExceptionResolution.GetUserSqlException(ex);

				if (provEx == null)
				{
					provEx = new QUAREVIAProvisioningDBException(ex.Message);
				}

				throw provEx;
			}
			return result;
		}

		protected static void logParameters(string cmdName, SqlParameter[] prms, bool onlyIn) 
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" ");
			foreach (SqlParameter prm in prms) 
			{
				// Before the call, only Input and InputOutput parameters are logged, since outputs
				// hold no values yet.
				if (onlyIn && ((prm.Direction != ParameterDirection.Input) && (prm.Direction != ParameterDirection.InputOutput))) 
				{
				} 
				else 
				{
					sb.Append(' ');
					sb.Append(prm.ParameterName);
					sb.Append("=\"");
					// The match is case-insensitive and checks the parameter name only, so
					// @UserPassword is masked but a value under any other name is logged as is.
					if (!prm.ParameterName.ToLower().Contains("password"))
						sb.Append(prm.Value);
					else
						sb.Append(@"'*******'");
					sb.Append("\",");
				}
			}
			// Removes the last character: the trailing comma, or the leading space when nothing
			// was appended. For example, one input @Key with value 5 gives two spaces followed by
			// @Key="5".
			sb.Remove(sb.Length - 1, 1);
			string logStr;
			if (onlyIn) 
			{
				logStr = "Called ";
				Log.Debug("{0} {1} with parameters ({2})", logStr, cmdName, sb);
			} 
			else 
			{
				logStr = "Returned ";
				Log.Info("{0} {1} with parameters ({2})", logStr, cmdName, sb);
			}
		}
	}
}
