namespace QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker
{
    using System;

    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;

    /// <summary>
    /// Reports the begin checkpoint when created and the end checkpoint when disposed, so a
    /// <c>using</c> block is one dataflow.
    /// </summary>
    public sealed class DisposableDataflowReporter : DataflowReporter, IDisposable
    {
        /// <summary>
        /// Creates the reporter and reports the begin checkpoint.
        /// </summary>
        public DisposableDataflowReporter(IDataflowTracker dataflowTracker, DataflowCheckpoint beginCheckpoint, DataflowCheckpoint endCheckpoint)
            : base(dataflowTracker, beginCheckpoint, endCheckpoint)
        {
            BeginReport();
        }

        /// <summary>
        /// Reports the end checkpoint.
        /// </summary>
        public void Dispose()
        {
            EndReport();
        }
    }
}
