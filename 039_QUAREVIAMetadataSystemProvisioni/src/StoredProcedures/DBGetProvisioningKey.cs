using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	/// <summary>
	/// Base for procedures that take positional input values and return one integer provisioning
	/// key through an output parameter.
	/// </summary>
	public abstract class DBGetProvisioningKey : DBParameterReturnStoredProcedure
	{
		#region Private data
		private SqlParameter _outParam;
		private const String _outParamName = "@ProvisioningKey";

		private String[] _inParamNames;
		private String _cmdName;
		#endregion Private data
		
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dataAccess">Data access instance</param>
		/// <param name="cmdName">Name of the stored procecdure to call</param>
		/// <param name="inParamNames">Names of the input parameters to set.</param>
		/// <remarks>Object passed as input to Run method is array of objects.
		/// Each input parameter is set to corresponding array element.
		/// That is inParam[i] is assign with InputNameRun[i] for all i</remarks>
		public DBGetProvisioningKey(QUAREVIA.Framework.Service.DataAccessContract.IDataAccess dataAccess, String cmdName, String[] inParamNames)
			: base(dataAccess)
		{
			_cmdName = cmdName;
			// Names are matched to the Run input array by position; the array must have at least
			// as many elements.
			_inParamNames = inParamNames;
		}
		#endregion Constructor
		
		#region protected override

		protected override SqlParameter[] getParameters(object inputData)
		{
			List<SqlParameter> paramList = new List<SqlParameter>();

			// Extra values beyond the name count are ignored; too few values cause an
			// IndexOutOfRangeException, which is logged and rethrown.
			Object[] inValues = (Object[])inputData;
			
			// If they don't match, we'll get out-of-range errors from the
			// caller.
			try
			{
                for (int i = 0; i < _inParamNames.Length; ++i)
                {
                    // Type is inferred from each value, so a null element sets no SQL type.
                    paramList.Add(new SqlParameter(_inParamNames[i], inValues[i]));
                }
            }
			catch (IndexOutOfRangeException ex)
			{
				Log.Debug("The length of values array is shorter than names length. Exception text: {0}", ex.Message);
				throw;
			}
			
			//Add output parameter as the last param in list.
            _outParam = new SqlParameter(_outParamName, SqlDbType.Int);
			paramList.Add(_outParam);

            _outParam.Direction = ParameterDirection.Output;            
            // The output starts as DBNull, so an unset key comes back as NullableInt32.Null rather
            // than a stale value.
            _outParam.Value = global::System.DBNull.Value;

			return paramList.ToArray();
		}

		protected override Object extractResults()
		{ 
			return NullableInt32.FromSqlValue(_outParam.Value);
		}

		protected override string cmdName
		{ 
			get { return _cmdName; } 
		}
		#endregion protected override
	}
}
