/*
 * Turns one finished initialization dataflow into a tab-separated line of timings, appended
 * through ProcessorUtil.WriteLine to the file given at construction. Process maps the dataflow's
 * checkpoints to their timestamps. It chooses one of two pairs of spans depending on whether a
 * PortfolioDataLoading checkpoint exists, then adds two spans taken from later checkpoints. If a
 * needed checkpoint is absent, an error is logged and no line is written.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker.Processors;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.Service.Components.DataflowTrackerConfigurator
{
    public sealed class PortfolioMonitorAxInitializationProcessor : IDataflowProcessor
    {
        private readonly string _fileName;

        public PortfolioMonitorAxInitializationProcessor(string fileName)
        {
            _fileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fileName, "fileName");
        }

        public void Process(Dataflow dataflow)
        {
            try
            {
                // Values are DateTime stamps: subtracting two gives a TimeSpan, and each stamp is
                // converted with ToLocalTime below.
                var checkpoints = ProcessorUtil.ListOfUniquePairsToDictionary(dataflow.Checkpoints);
                var initFromRepositoryDurationTime = default(TimeSpan);
                var initFromRepositoryTotalTime = default(TimeSpan);
                string initSource;

                // The presence of PortfolioDataLoading decides the source label and which
                // checkpoints the first two spans use. In the LaunchInfo branch, LaunchInfoParsing
                // and PortfolioXmlLoading must exist instead.
                if (checkpoints.ContainsKey(DataflowCheckpoint.PortfolioDataLoading))
                {
                    // Each span is the first checkpoint's time minus the second's. For example,
                    // PortfolioDataLoading at 10:00:00.250 and MonitorInitializing at 10:00:00.000
                    // give 250 ms.
                    initFromRepositoryDurationTime = checkpoints[DataflowCheckpoint.PortfolioDataLoading] - checkpoints[DataflowCheckpoint.MonitorInitializing];
                    initFromRepositoryTotalTime = checkpoints[DataflowCheckpoint.PortfolioSettingApplying] - checkpoints[DataflowCheckpoint.PortfolioDataLoading];
                    initSource = "Loaded from Archive";
                }
                else
                {
                    initFromRepositoryDurationTime = checkpoints[DataflowCheckpoint.LaunchInfoParsing] - checkpoints[DataflowCheckpoint.MonitorInitializing];
                    initFromRepositoryTotalTime = checkpoints[DataflowCheckpoint.PortfolioXmlLoading] - checkpoints[DataflowCheckpoint.LaunchInfoParsing];
                    initSource = "Initialized with LaunchInfo";
                }

                // Both branches need these two spans and both timestamps, so a dataflow lacking
                // PortfolioSettingsXmlParsing, PortfolioSettingsApplied or MonitorInitializing
                // never produces a line.
                var initFromSourceDurationTime = checkpoints[DataflowCheckpoint.PortfolioSettingsXmlParsing] - checkpoints[DataflowCheckpoint.PortfolioSettingsApplied];
                var totalTime = checkpoints[DataflowCheckpoint.PortfolioSettingsXmlParsing] - checkpoints[DataflowCheckpoint.MonitorInitializing];
                
                // Month-day-year with 24-hour local time and milliseconds.
                var formattedStartTime = checkpoints[DataflowCheckpoint.MonitorInitializing].ToLocalTime().ToString("MM-dd-yyyy HH:mm:ss.fff");
                var formattedFinishTime = checkpoints[DataflowCheckpoint.PortfolioSettingsXmlParsing].ToLocalTime().ToString("MM-dd-yyyy HH:mm:ss.fff");

                // Columns in order: start, finish, the two branch-dependent spans, the
                // PortfolioSettingsXmlParsing-to-PortfolioSettingsApplied span, the span from
                // MonitorInitializing, and the source label.
                ProcessorUtil.WriteLine(_fileName, string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}",
                                                                 formattedStartTime,
                                                                 formattedFinishTime,
                                                                 ProcessorUtil.ConvertTimeSpanToString(initFromRepositoryDurationTime),
                                                                 ProcessorUtil.ConvertTimeSpanToString(initFromRepositoryTotalTime),
                                                                 ProcessorUtil.ConvertTimeSpanToString(initFromSourceDurationTime),
                                                                 ProcessorUtil.ConvertTimeSpanToString(totalTime),
                                                                 initSource));
            }
            catch (KeyNotFoundException exception)
            {
                // Only KeyNotFoundException is caught, as raised by a checkpoint lookup. Any other
                // exception, such as one from writing the file, reaches the caller.
                Log.Error(exception, "[PortfolioMonitorAxInitializationProcessor.Process] Dataflow doesn't contain some expected checkpoints.");
            }
        }
    }
}
