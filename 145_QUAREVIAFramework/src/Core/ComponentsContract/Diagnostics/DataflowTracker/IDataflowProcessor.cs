namespace QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker
{
    using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker.Processors;

    /// <summary>
    /// Handles a completed dataflow of a tracked section, e.g. writes its timings to a log file.
    /// </summary>
    public interface IDataflowProcessor
    {
        /// <summary>
        /// Processes a completed dataflow.
        /// </summary>
        void Process(Dataflow dataflow);
    }
}
