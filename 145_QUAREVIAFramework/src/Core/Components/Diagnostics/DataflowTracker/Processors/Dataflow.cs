namespace QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker.Processors
{
    using System;
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;

    /// <summary>
    /// The checkpoints of one dataflow with their UTC times, in the order they were reported.
    /// </summary>
    public sealed class Dataflow
    {
        private readonly List<KeyValuePair<DataflowCheckpoint, DateTime>> _checkpoints = new List<KeyValuePair<DataflowCheckpoint, DateTime>>();

        /// <summary>
        /// The checkpoints and their UTC times.
        /// </summary>
        public IList<KeyValuePair<DataflowCheckpoint, DateTime>> Checkpoints
        {
            get { return _checkpoints; }
        }
    }
}
