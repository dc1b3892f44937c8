namespace QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker
{
    /// <summary>
    /// Collects timing checkpoints of dataflows (a monitor initialization, a symbol request, a
    /// paint...) so that configured processors can report their durations.
    /// </summary>
    public interface IDataflowTracker
    {
        /// <summary>
        /// Records that the dataflow identified by <paramref name="dataflowId"/> has reached
        /// <paramref name="checkpoint"/> now.
        /// </summary>
        void ReportCheckpoint(object dataflowId, DataflowCheckpoint checkpoint);
    }
}
