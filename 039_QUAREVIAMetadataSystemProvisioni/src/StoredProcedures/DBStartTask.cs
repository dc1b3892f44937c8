/*
 * Starts a task through dbo.PRV_StartTask and returns the new task key. getParameters binds the
 * system key, the task type and two optional keys, and keeps the @TaskKey output parameter in
 * _taskKeyParam. extractResults reads that field afterwards, so the two must be called in that
 * order on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBStartTask : DBParameterReturnStoredProcedure
	{
		#region Input/Output classes

		/// <summary>
		/// TaskType is always sent; the three NullableInt32 keys may be left unset.
		/// </summary>
		public class StartTaskInput
		{
			public NullableInt32 SystemKey;
			public int TaskType;
			public NullableInt32 DQEventHistoryKey;
			public NullableInt32 EntityKey;
		}

		public class StartTaskOutput
		{
			public int TaskKey;
		}

		#endregion 

		private SqlParameter _taskKeyParam;

		#region Constructor

		public DBStartTask(IDataAccess dataAccess)
			: base(dataAccess)
		{

		}

		#endregion Constructor

		protected override string cmdName
		{
			get { return "dbo.PRV_StartTask"; }
		}

		protected override SqlParameter[] getParameters(object inputData)
		{
			StartTaskInput input = (StartTaskInput) inputData;

			SqlParameter pSystemKey = new SqlParameter("@SystemKey", SqlDbType.Int);
			pSystemKey.Direction = ParameterDirection.Input;
			// SystemKey is converted through ToSqlValue, while the other two optional keys are
			// mapped by hand to their value or to DBNull.
			pSystemKey.Value = input.SystemKey.ToSqlValue();

			var pTaskTypeParam = new SqlParameter( "@TaskTypeCd" , SqlDbType.Int );
			pTaskTypeParam.Direction = ParameterDirection.Input;
			pTaskTypeParam.Value = input.TaskType;

			SqlParameter pDqEventHistoryKey = new SqlParameter("@DQEventHistoryKey", SqlDbType.Int);
			pDqEventHistoryKey.Direction = ParameterDirection.Input;

			if ( input.DQEventHistoryKey.HasValue )
			{
				pDqEventHistoryKey.Value = input.DQEventHistoryKey.Value;
			} else {
				pDqEventHistoryKey.Value = DBNull.Value;
			}

			SqlParameter pEntityKeyParam = new SqlParameter("@EntityKey", SqlDbType.Int);
			pEntityKeyParam.Direction = ParameterDirection.Input;
			if ( input.EntityKey.HasValue )
			{
				pEntityKeyParam.Value = input.EntityKey.Value;
			} else {
				pEntityKeyParam.Value = DBNull.Value;
			}

			// Kept in a field because the output value can only be read after execution.
			_taskKeyParam = new SqlParameter("@TaskKey" , SqlDbType.Int );
			_taskKeyParam.Direction = ParameterDirection.Output;

			return new List<SqlParameter>
			       	{
			       		pSystemKey, pTaskTypeParam, pDqEventHistoryKey, pEntityKeyParam, _taskKeyParam
			       	}
			       	.ToArray();
		}

		protected override object extractResults()
		{
			StartTaskOutput output = new StartTaskOutput();
			if ( _taskKeyParam.Value != DBNull.Value )
			{
				output.TaskKey = (int) _taskKeyParam.Value;
			}

			return output;
		}
	}
}
