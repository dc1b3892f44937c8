/*
 * Template for procedures that report status through their return value. Run builds the subclass
 * parameters and appends a @ReturnValue parameter. It then executes through the logging and
 * exception-translating base wrapper, passes the code to checkError, and stores whatever
 * extractResults returns.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public abstract class DBParameterReturnStoredProcedure : DBStoredProcedure
	{
		public DBParameterReturnStoredProcedure(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		private SqlParameter _returnValueParameter;

		protected abstract string cmdName { get; }

		protected abstract SqlParameter[] getParameters(object inputData);

		public override void Run(object inputData)
		{
			List<SqlParameter> paramArray = new List<SqlParameter>(getParameters(inputData));
			_returnValueParameter = new SqlParameter(@"@ReturnValue", SqlDbType.Int);
			paramArray.Add(_returnValueParameter);
			_returnValueParameter.Direction = ParameterDirection.ReturnValue;
			_returnValueParameter.Value = -1;
			executeNonQuery(cmdName, paramArray.ToArray());

			int nError = (int)_returnValueParameter.Value;
			// checkError throws for negative codes, so extractResults runs only when the code is
			// zero or positive.
			checkError(nError);
			SetResult(extractResults());
		}

		/// <summary>
		/// base.Run is never called here, so this default returns the previous run's result, or
		/// null on a fresh instance.
		/// </summary>
		protected virtual object extractResults()
		{
			return Result;
		}
	}
}
