namespace QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker.Processors
{
    using System;
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Writes one tab-separated line per dataflow to a file: local start time, local finish time
    /// and the duration in milliseconds between the first and the last checkpoint.
    /// </summary>
    public sealed class DataflowDurationProcessor : IDataflowProcessor
    {
        private const string TIME_FORMAT = "MM-dd-yyyy HH:mm:ss.fff";

        private readonly string _fileName;

        /// <summary>
        /// Creates the processor writing to <paramref name="fileName"/>.
        /// </summary>
        public DataflowDurationProcessor(string fileName)
        {
            _fileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fileName, "fileName");
        }

        /// <summary>
        /// Writes the dataflow's line; a dataflow without checkpoints is skipped.
        /// </summary>
        public void Process(Dataflow dataflow)
        {
            IList<KeyValuePair<DataflowCheckpoint, DateTime>> checkpoints = dataflow.Checkpoints;
            if (checkpoints.Count == 0)
            {
                return;
            }

            DateTime start = checkpoints[0].Value;
            DateTime finish = checkpoints[checkpoints.Count - 1].Value;

            ProcessorUtil.WriteLine(_fileName, string.Format("{0}\t{1}\t{2}",
                                                             start.ToLocalTime().ToString(TIME_FORMAT),
                                                             finish.ToLocalTime().ToString(TIME_FORMAT),
                                                             ProcessorUtil.ConvertTimeSpanToString(finish - start)));
        }
    }
}
