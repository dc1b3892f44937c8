namespace QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker
{
    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;

    /// <summary>
    /// Dataflow tracker that records nothing, for views that are not measured (e.g. previews).
    /// </summary>
    public sealed class DataflowTrackerStub : IDataflowTracker
    {
        /// <summary>
        /// Does nothing.
        /// </summary>
        public void ReportCheckpoint(object dataflowId, DataflowCheckpoint checkpoint)
        {
        }
    }
}
