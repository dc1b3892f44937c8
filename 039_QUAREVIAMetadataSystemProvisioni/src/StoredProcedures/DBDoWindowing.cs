/*
 * Runs the options-windowing stored procedure for one lead option commodity and checks that the
 * number of options actually windowed equals the number found as candidates. Run rejects a
 * non-Input argument, builds the parameters plus a return-value slot, and executes with parameter
 * logging. checkResults then reads the two counts by position and hands them to
 * CompareAndReportExpectedActualWindowed. That method throws OptionWindowingException on any
 * mismatch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.Exceptions;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    public class DBDoWindowing : DBParameterReturnStoredProcedure
    {
        protected override string cmdName { get { return "dbo.MAC_WindowOptions"; } }

        /// <summary>
        /// Internal, so only code in this assembly can build a request for Run.
        /// </summary>
        internal class Input
        {
            public int LeadOptionCommodityKey; 

            public Input(int leadOptionCommodityKey)
            {
                LeadOptionCommodityKey = leadOptionCommodityKey;
            }
        }

        private const string CLASS_LOG_PREPEND = "[DBDoWindowing] ";

        public DBDoWindowing(IDataAccess dataAccess) : base(dataAccess)
        {
        }

        protected override SqlParameter[] getParameters(object inputData)
        {
            Input windowingInfo = (Input)inputData;
	        // The order matches what checkResults reads: key at 0, candidate count at 1, windowed
	        // count at 2. Convert.ToInt32(0) keeps the int-object constructor rather than the
	        // SqlDbType one.
	        SqlParameter[] parameters = new SqlParameter[]
	                               {
                                       new SqlParameter("@LeadOptionCommodityKey", windowingInfo.LeadOptionCommodityKey),
                                       new SqlParameter("@WindowingCandidateCount", Convert.ToInt32(0)),
                                       new SqlParameter("@WindowedCount", Convert.ToInt32(0))
                                   };
	        // InputOutput lets the procedure overwrite the starting zeros with its counts.
	        parameters[1].Direction = ParameterDirection.InputOutput;
	        parameters[2].Direction = ParameterDirection.InputOutput;
	        return parameters; 
        }

        public override void Run(object inputData)
        {
	        if(!(inputData is Input))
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

        protected void executeNonQuery(string spName, SqlParameter[] prms)
        {
            DBStoredProcedure.logParameters(cmdName, prms, true);
            _dataAccess.ExecuteNonQuery(spName, prms);
            DBStoredProcedure.logParameters(cmdName, prms, false);
        }

        protected void checkResults(List<SqlParameter> windowingParameters)
        {
            // Declared outside the try so the comparison after the catch can use them. The catch
            // always throws, so they are assigned whenever that line is reached.
            int leadOptionCommodityKey, expectedToWindow, actuallyWindowed;
            try
            {
                leadOptionCommodityKey = (int)windowingParameters[0].Value;
                expectedToWindow = (int)windowingParameters[1].Value;
                actuallyWindowed = (int)windowingParameters[2].Value;
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error while parsing output parameters from options windowing sp {0}", cmdName);
                Exception exThrown = new Exception(msg, ex);
                Log.Error(ex, msg);
                throw exThrown;
            }
            CompareAndReportExpectedActualWindowed(leadOptionCommodityKey, expectedToWindow, actuallyWindowed);
        }

        /// <summary>
        /// Example: candidates 12 and windowed 12 only logs at debug level. Candidates 12 and
        /// windowed 11 logs an error and throws with "12:11" in the message, so the caller sees a
        /// failure even though the procedure call returned.
        /// </summary>
        protected static void CompareAndReportExpectedActualWindowed(int leadOptionCommodityKey, int expectedToWindow, int actuallyWindowed)
        {
            if (expectedToWindow != actuallyWindowed)
            {
                Log.Error("{0} Out of Contract Numbers. (Expected options to be windowed/actual {1}:{2})",
                    CLASS_LOG_PREPEND, expectedToWindow, actuallyWindowed);
                throw new OptionWindowingException(string.Format("Out of Contract Numbers. (Expected options to be windowed/actual {0}:{1})",
                    expectedToWindow, actuallyWindowed));

            }

            Log.Debug("{0} Expected options to be windowed/actual {1}:{2} (TickerPlantCommodityKey={3})",
                      CLASS_LOG_PREPEND, expectedToWindow, actuallyWindowed, leadOptionCommodityKey);
        }

    }
}
