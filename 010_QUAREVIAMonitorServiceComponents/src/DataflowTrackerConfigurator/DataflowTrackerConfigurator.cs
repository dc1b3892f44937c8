/*
 * Reads which dataflow sections to track from the instance configuration XML and, for each
 * section, supplies the processors that turn a finished dataflow into a line in a timing log. The
 * constructor fills the section list once. GetSections returns a copy of that list, and
 * GetSectionProcessors builds fresh processors for a given section, each writing to its own file
 * in DomainEnvironment.LogDirectory. Initialization and SymbolsApplying get dedicated processors,
 * and the other listed sections share the duration processor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;

namespace QUAREVIA.Monitor.Service.Components.DataflowTrackerConfigurator
{
    internal sealed class DataflowTrackerConfigurator : IDataflowTrackerConfigurator
    {
        /// <summary>
        /// Sections in the order they appear in the configuration; a name that appears twice is
        /// kept twice. Only the constructor writes to this list.
        /// </summary>
        private readonly IList<DataflowSection> _sections = new List<DataflowSection>();

        public DataflowTrackerConfigurator(IInstanceConfiguration instanceConfiguration)
        {
            try
            {
                // Every element named section counts, at any depth below the configuration node.
                foreach (var sectionNode in instanceConfiguration.Configuration.GetElementsByTagName("section"))
                {
                    var nameAttr = ((System.Xml.XmlElement)sectionNode).GetAttribute("name");
                    // Enum.Parse is case-sensitive here, so a name must match a DataflowSection
                    // member exactly. It also accepts a numeric string even when that number
                    // matches no member.
                    var sectionType = (DataflowSection)Enum.Parse(typeof(DataflowSection), nameAttr);
                    _sections.Add(sectionType);
                }
            }
            catch (Exception exception)
            {
                // Any failure ends the loop. Sections parsed before the failing element stay in
                // the list, later ones are dropped, and the object is still created, possibly with
                // no sections.
                Log.Error(exception, "[DataflowTrackerConfigurator.DataflowTrackerConfigurator] Exception occured during creation of DataflowTrackerConfigurator.");
            }
        }

        /// <summary>
        /// Returns a new list on each call, so callers can change it without altering the
        /// configured sections.
        /// </summary>
        IList<DataflowSection> IDataflowTrackerConfigurator.GetSections()
        {
            return new List<DataflowSection>(_sections);
        }

        /// <summary>
        /// Creates new processor instances on every call and caches nothing. Two calls for the same
        /// section therefore give two processors with the same log path.
        /// </summary>
        IList<IDataflowProcessor> IDataflowTrackerConfigurator.GetSectionProcessors(DataflowSection section)
        {
            switch (section)
            {
                case DataflowSection.Initialization:
                    return new List<IDataflowProcessor> { new PortfolioMonitorAxInitializationProcessor(getLogFilePath("TimingsMonitorInitialization.log")) };
                case DataflowSection.SymbolsApplying:
                    return new List<IDataflowProcessor> { new SymbolResolutionProcessor(getLogFilePath("TimingsMonitorSymbolsApplying.log")) };
                case DataflowSection.SymbolBunchApplying:
                    return new List<IDataflowProcessor> { new Framework.Core.Components.Diagnostics.DataflowTracker.Processors.DataflowDurationProcessor(getLogFilePath("TimingsMonitorSymbolBunchApplying.log")) };
                case DataflowSection.Refresh:
                    return new List<IDataflowProcessor> { new Framework.Core.Components.Diagnostics.DataflowTracker.Processors.DataflowDurationProcessor(getLogFilePath("TimingsMonitorRefresh.log")) };
                case DataflowSection.DirectX:
                    return new List<IDataflowProcessor> { new Framework.Core.Components.Diagnostics.DataflowTracker.Processors.DataflowDurationProcessor(getLogFilePath("TimingsMonitorDirectXPainting.log")) };
                case DataflowSection.Gdi:
                    return new List<IDataflowProcessor> { new Framework.Core.Components.Diagnostics.DataflowTracker.Processors.DataflowDurationProcessor(getLogFilePath("TimingsMonitorGdiPainting.log")) };
                case DataflowSection.SleepingUpdate:
                    return new List<IDataflowProcessor> { new Framework.Core.Components.Diagnostics.DataflowTracker.Processors.DataflowDurationProcessor(getLogFilePath("TimingsMonitorSleepingUpdate.log")) };
                case DataflowSection.AsyncRequests:
                    return new List<IDataflowProcessor> { new Framework.Core.Components.Diagnostics.DataflowTracker.Processors.DataflowDurationProcessor(getLogFilePath("TimingsMonitorAsyncRequests.log")) };
                default:
                    // Reached for any DataflowSection value not listed above, including a numeric
                    // value the constructor's parse accepted.
                    throw new ArgumentOutOfRangeException("section", string.Format("Unexpected value of a section: {0}.", section));
            }
        }

        /// <summary>
        /// Path.Combine would let a rooted fileName replace the directory, but every caller here
        /// passes a bare file name.
        /// </summary>
        private static string getLogFilePath(string fileName)
        {
            return Path.Combine(DomainEnvironment.LogDirectory, fileName);
        }
    }
}
