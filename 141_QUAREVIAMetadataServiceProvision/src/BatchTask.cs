/*
 * Wraps one provisioning task key so callers can report events on it and end it through
 * ProvisioningWSImpl. Failures from either call are logged and collected in memory, not thrown,
 * and ErrorReport returns that log. The key -1 means there is no task to report to, either from
 * the start or once the task has ended.
 */
using System;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.ProvisioningContract;

namespace QUAREVIA.Metadata.Service.Provisioning
{
    internal class BatchTask : IBatchTask, IDisposable
    {
        private readonly ProvisioningWSImpl _provisioning;
        private int _taskKey;
        /// <summary>
        /// Holds one line per failed report or end call and is read back through ErrorReport.
        /// </summary>
        private readonly StringBuilder _batchReporterErrorLog;
        public const int DUMMY_TASK_KEY = -1;

        public BatchTask(ProvisioningWSImpl provisioning, int taskKey)
        {
            _provisioning = provisioning;
            _taskKey = taskKey;
            _batchReporterErrorLog = new StringBuilder();
        }

        /// <summary>
        /// Ends the task if the object is collected before End or Dispose was called.
        /// </summary>
        ~BatchTask()
        {
            endTask();
        }

        public void ReportEvent(string description)
        {
            ReportEvent(description, null);
        }

        public void ReportEvent(string description, string statusReport)
        {
            if (_taskKey == DUMMY_TASK_KEY)
                return;
            // A failure is not rethrown; the status report is left out of the recorded message
            // when it is null.
            try
            {
                _provisioning.ReportTaskEvent(_taskKey, description, statusReport);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "[Batch Reporter] Failed to report task event. TaskKey: #{0}; Description: {1}; Status Report: {2}", _taskKey, description, statusReport);
                if (statusReport != null)
                    ReportError(string.Format("Failed to report task event. TaskKey: #{0}; Description: {1}; Status Report: {2}; Exception: {3}", _taskKey, description, statusReport, exception));
                else
                    ReportError(string.Format("Failed to report task event. TaskKey: #{0}; Description: {1}; Exception: {2}", _taskKey, description, exception));
            }
        }

        public string ErrorReport
        {
            get
            {
                // Returns null rather than an empty string when nothing failed. One failure "err"
                // gives the header line, then "err", then a blank line.
                if (_batchReporterErrorLog.Length == 0)
                    return null;
                StringBuilder batchErrorReport = new StringBuilder();
                batchErrorReport.AppendLine("Batch Reporter Failures").AppendLine(_batchReporterErrorLog.ToString());
                return batchErrorReport.ToString();
            }
        }

        public void End()
        {
            Dispose();
        }

        public void Dispose()
        {
            endTask();
            // The task is already ended at this point, so a finalizer run would only repeat a call
            // that does nothing.
            GC.SuppressFinalize(this);
        }

        internal void ReportError(string error)
        {
            _batchReporterErrorLog.AppendLine(error);
        }

        private void endTask()
        {
            if (_taskKey == DUMMY_TASK_KEY)
                return;
            try
            {
                _provisioning.EndTask(_taskKey);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "[Batch Reporter] Failed end task. TaskKey: #{0}", _taskKey);
                ReportError(string.Format("Failed end task. TaskKey: #{0}; Exception: {1}", _taskKey, exception));
            }
            // Set even when EndTask throws, so EndTask is attempted at most once across End,
            // Dispose and the finalizer.
            _taskKey = DUMMY_TASK_KEY;
        }

        public override string ToString()
        {
            return string.Format("Task {0}.", _taskKey);
        }
    }
}
