/*
 * Runs the delete-old-dynamic-data stored procedure for one exchange and logs how many instrument
 * and commodity rows it reports removing. Run checks the input type, builds three parameters plus
 * a return-value slot, and executes the procedure with parameter logging before and after. It then
 * reads the output counts back by position and logs them; if they cannot be read, the error is
 * logged and rethrown wrapped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    public class DBDeleteDynamicData : DBParameterReturnStoredProcedure
    {
        protected override string cmdName { get { return "dbo.MAC_DeleteOldDynamicData"; } }
        private const string CLASS_LOG_PREPEND = "[DBDeleteDynamicData] ";

        /// <summary>
        /// Input payload for Run; any other type is rejected before getParameters casts it.
        /// </summary>
        public class Input
        {
            public int ExchangeKey;
            public Input(int exchangeKey)
            {
                ExchangeKey = exchangeKey;
            }
        }

        public DBDeleteDynamicData(IDataAccess dataAccess) : base(dataAccess)
        {
        }

        protected override SqlParameter[] getParameters(object inputData)
        {
            Input windowingInfo = (Input)inputData;
            // Convert.ToInt32(0) passes the value as an int object, so the (string, object)
            // SqlParameter constructor is chosen. A bare literal 0 converts implicitly to
            // SqlDbType and would select the type overload instead.
            SqlParameter[] parameters = new SqlParameter[]
	                               {
                                       new SqlParameter("@ExchangeKey", windowingInfo.ExchangeKey),
                                       new SqlParameter("@CountOfInstrumentDynamicDataDeleted", Convert.ToInt32(0)),
                                       new SqlParameter("@CountOfTickerPlantCommodityDynamicDataDeleted", Convert.ToInt32(0))
                                   };
            // Both counts are InputOutput and start at 0, so the procedure can write its totals
            // back into them; checkResults reads them at indexes 1 and 2.
            parameters[1].Direction = ParameterDirection.InputOutput;
            parameters[2].Direction = ParameterDirection.InputOutput;
            return parameters;
        }

        public override void Run(object inputData)
        {
            if (!(inputData is Input))
            {
                throw new InvalidCastException(string.Format("{0} type not as expected", inputData));
            }

            List<SqlParameter> SqlParameters = new List<SqlParameter>(getParameters(inputData));

            SqlParameter outputResultParameter = new SqlParameter("@ReturnValue", SqlDbType.Int);
            outputResultParameter.Direction = ParameterDirection.ReturnValue;
            outputResultParameter.Value = -1;

            SqlParameters.Add(outputResultParameter);

            executeNonQuery(cmdName, SqlParameters.ToArray());

            checkResults(SqlParameters);
        }

        /// <summary>
        /// Parameters are logged once before execution and once after, so the second log shows any
        /// values the procedure wrote back.
        /// </summary>
        protected void executeNonQuery(string spName, SqlParameter[] prms)
        {
            DBStoredProcedure.logParameters(cmdName, prms, true);
            _dataAccess.ExecuteNonQuery(spName, prms);
            DBStoredProcedure.logParameters(cmdName, prms, false);
        }

        protected void checkResults(List<SqlParameter> sqlParameters)
        {
            try
            {
                // Index 0 is the input ExchangeKey, echoed into the log. A DBNull or non-int value
                // in any slot makes the unboxing cast throw, which lands in the catch below.
                int exchangeKey = (int)sqlParameters[0].Value;
                int countOfInstrumentDynamicDataDeleted = (int)sqlParameters[1].Value;
                int countOfTickerPlantCommodityDynamicDataDeleted = (int)sqlParameters[2].Value;
                Log.Info("{0} {1} Exchange:{2} Instrument data deleted:{3} Commodity data deleted:{4}",
                         CLASS_LOG_PREPEND, cmdName, exchangeKey, countOfInstrumentDynamicDataDeleted, countOfTickerPlantCommodityDynamicDataDeleted);
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error while parsing output parameters from delete dynamic data sp {0}", cmdName);
                Exception exThrown = new Exception(msg, ex);
                Log.Error(ex, msg);
                throw exThrown;
            }
        }
    }
}
