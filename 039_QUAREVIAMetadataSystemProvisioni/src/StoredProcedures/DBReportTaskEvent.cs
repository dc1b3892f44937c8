/*
 * Reports an event on a task by calling dbo.PRV_ReportTaskEvent with the task key, a description
 * and an optional status report, then maps the return code to exceptions. No result is set, so
 * Result stays null after base.Run. The task key is copied into a field during Run because
 * checkError, which runs after execution, needs it for its not-found message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBReportTaskEvent : DBStoredProcedure
	{
		private int _taskKey;
		private const string _cmdName = @"dbo.PRV_ReportTaskEvent";

		public DBReportTaskEvent(IDataAccess dataAccess) : base(dataAccess)
		{
		}

		public class ReportTaskEventInput
		{
			public int TaskKey;
			public string Description;
			public string StatusReport;
		}

		public override void Run(object inputData)
		{
			base.Run(inputData);
			ReportTaskEventInput task = (ReportTaskEventInput) inputData;
			
			SqlParameter prmInTaskKey = new SqlParameter(@"@TaskKey", SqlDbType.Int);
			prmInTaskKey.Direction = ParameterDirection.Input;
			prmInTaskKey.Value = task.TaskKey;

			// the result will be only used in the exception message (in checkError method)
			_taskKey = task.TaskKey;

			SqlParameter prmInDescription = new SqlParameter(@"@Description", SqlDbType.VarChar, 40);
			prmInDescription.Direction = ParameterDirection.Input;
			prmInDescription.Value = task.Description;

			// A size of -1 maps the parameter to varchar(max), so the status report has no fixed
			// length.
			SqlParameter prmInStatusReport = new SqlParameter(@"@StatusReport", SqlDbType.VarChar, -1);
			prmInStatusReport.Direction = ParameterDirection.Input;
			
			// Null and empty reports are both sent as SQL NULL.
			if (!string.IsNullOrEmpty(task.StatusReport))
			{
				prmInStatusReport.Value = task.StatusReport;
			}
			else
			{
				prmInStatusReport.Value = DBNull.Value;
			}

			SqlParameter prmReturnResult = new SqlParameter(@"@ReturnResult", SqlDbType.Int);
			prmReturnResult.Direction = ParameterDirection.ReturnValue;
			prmReturnResult.Value = -1;

			SqlParameter[] prms = new SqlParameter[] { prmInTaskKey, prmInDescription, prmInStatusReport, prmReturnResult };
			_dataAccess.ExecuteNonQuery(_cmdName, prms);
			if (prmReturnResult.Value != null)
			{
				checkError((int)prmReturnResult.Value);
			}
		}

		protected override void checkError(int nError)
		{
			// -108 is handled before the shared codes so that the message can name the task key.
			if (nError == -108)
			{
				throw new TaskNotFoundException(string.Format(@"Task with key = ""{0}"" was not found.", _taskKey));
			}
			
			base.checkError(nError);
		}
	}
}
