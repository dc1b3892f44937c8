namespace QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker
{
    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Reports the begin and the end checkpoint of one dataflow, identified by the reporter
    /// itself, to a dataflow tracker.
    /// </summary>
    public class DataflowReporter
    {
        private readonly IDataflowTracker _dataflowTracker;
        private readonly DataflowCheckpoint _beginCheckpoint;
        private readonly DataflowCheckpoint _endCheckpoint;

        /// <summary>
        /// Creates the reporter; nothing is reported yet.
        /// </summary>
        public DataflowReporter(IDataflowTracker dataflowTracker, DataflowCheckpoint beginCheckpoint, DataflowCheckpoint endCheckpoint)
        {
            _dataflowTracker = QUAREVIAUtils.EnsureArgumentNotNull(dataflowTracker, "dataflowTracker");
            _beginCheckpoint = beginCheckpoint;
            _endCheckpoint = endCheckpoint;
        }

        /// <summary>
        /// Reports the begin checkpoint.
        /// </summary>
        public void BeginReport()
        {
            _dataflowTracker.ReportCheckpoint(this, _beginCheckpoint);
        }

        /// <summary>
        /// Reports the end checkpoint.
        /// </summary>
        public void EndReport()
        {
            _dataflowTracker.ReportCheckpoint(this, _endCheckpoint);
        }
    }
}
