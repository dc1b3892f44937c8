namespace QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker
{
    using System.Collections.Generic;

    /// <summary>
    /// Tells the dataflow tracker which sections to track and which processors handle them.
    /// </summary>
    public interface IDataflowTrackerConfigurator
    {
        /// <summary>
        /// Gets the sections to track.
        /// </summary>
        IList<DataflowSection> GetSections();

        /// <summary>
        /// Gets the processors of the completed dataflows of a section.
        /// </summary>
        IList<IDataflowProcessor> GetSectionProcessors(DataflowSection section);
    }
}
