/*
 * Ends a provisioning task by key through a stored procedure and turns its return code into
 * exceptions, with -108 becoming TaskNotFoundException and other codes left to the base class.
 */
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    public class DBEndTask : DBStoredProcedure
    {
        private const string _cmdName = "dbo.PRV_EndTask";

        /// <summary>
        /// Copied from the input in Run so checkError, which only receives the code, can name the
        /// task in its message; it holds the key from the latest Run.
        /// </summary>
        private int _taskKey;

        public class EndTaskInput
        {
            public int TaskKey;
        }

        public DBEndTask(IDataAccess dataAccess) : base(dataAccess)
        {

        }

        public override void Run(object inputData)
        {
            // The base Run is called before the cast, so it receives the raw input first.
            base.Run(inputData);

            EndTaskInput endTaskInput = (EndTaskInput)inputData;

            //-- Input param
            SqlParameter parameterTaskKey = new SqlParameter("@TaskKey", SqlDbType.Int);
            parameterTaskKey.Direction = ParameterDirection.Input;
            parameterTaskKey.Value = endTaskInput.TaskKey;
            _taskKey = endTaskInput.TaskKey;

            //-- Output param to SP 
            SqlParameter parameterResult = new SqlParameter("@ReturnResult", SqlDbType.Int);
            parameterResult.Direction = ParameterDirection.ReturnValue;
            // -1 means that SP wasn't executed
            parameterResult.Value = -1;

            SqlParameter[] parameters = new[] { parameterTaskKey, parameterResult };

            DataAccess.ExecuteNonQuery(_cmdName, parameters);

            // The return code is checked only when the parameter holds a value; the cast assumes
            // that value is an int.
            if (parameterResult.Value != null)
                checkError((int)parameterResult.Value);
        }

        /// <summary>
        /// Check error returned by Data Base Stored Procedure
        /// </summary>
        protected override void checkError(int nError)
        {
            // Any other code, including 0, is passed on to the base class to judge.
            if (nError == -108)
                throw new TaskNotFoundException(string.Format("Task with key = \"{0}\" was not found.", _taskKey));

            base.checkError(nError);
        }
    }
}
