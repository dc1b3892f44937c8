/*
 * Tells the dataflow tracker which sections to record and which processors handle each one. Only
 * the commodity-applying section is listed. Asking for its processors builds a new processor that
 * writes timings to a log file under the domain log directory. GetSections hands out a copy, so
 * callers cannot change the shared static list.
 */
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using System;
using System.Collections.Generic;
using System.IO;

namespace QUAREVIA.Options.OptionWindow.Service.Components
{
    internal sealed class DataflowTrackerConfigurator : IDataflowTrackerConfigurator
    {
        private static readonly IList<DataflowSection> _sections;

        static DataflowTrackerConfigurator()
        {
            _sections = new List<DataflowSection>();
            _sections.Add(DataflowSection.OptionWindowModelCommodityApplying);
        }

        IList<DataflowSection> IDataflowTrackerConfigurator.GetSections()
        {
            // A copy is returned so that adding to or removing from the result leaves the static
            // list untouched.
            return new List<DataflowSection>(_sections);
        }

        IList<IDataflowProcessor> IDataflowTrackerConfigurator.GetSectionProcessors(DataflowSection section)
        {
            if (section == DataflowSection.OptionWindowModelCommodityApplying)
            {
                return new List<IDataflowProcessor> { new OptionWindowModelCommodityApplyingProcessor(getLogFilePath("TimingsOptionWindowModelCommodityApplying.log")) };
            }
            else
            {
                // Any section not handled by this branch is rejected, so a section added to the
                // static list also needs a branch here.
                throw new ArgumentOutOfRangeException(nameof(section), string.Format("Unexpected value of a section: {0}.", section));
            }
        }

        private static String getLogFilePath(String fileName)
        {
            return Path.Combine(DomainEnvironment.LogDirectory, fileName);
        }
    }
}
