/*
 * Keeps, per dataflow id, a record of reported checkpoints with their UTC times. A record is
 * opened only by the first checkpoint of a configured section. It is closed by the last checkpoint
 * of a configured section whose first checkpoint it already holds. The static bounds table maps
 * each section to its first and last checkpoint. The processor map is filled once, in the
 * constructor, and only read afterwards. Closed records are handed to processors after the lock is
 * released.
 */
namespace QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker
{
    using System;
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker.Processors;
    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Dataflow tracker of the sections its configurator names. A dataflow (the checkpoints
    /// reported under one id) is recorded from the first checkpoint of a tracked section; when the
    /// last checkpoint of that section arrives, the dataflow is handed to the section's processors
    /// and forgotten. Checkpoints of ids with no open dataflow are ignored.
    /// </summary>
    public sealed class DataflowTrackerImpl : IDataflowTracker
    {
        /// <summary>
        /// First and last checkpoint of each section, as the section processors read them.
        /// </summary>
        private static readonly Dictionary<DataflowSection, KeyValuePair<DataflowCheckpoint, DataflowCheckpoint>> _sectionBounds =
            new Dictionary<DataflowSection, KeyValuePair<DataflowCheckpoint, DataflowCheckpoint>>
            {
                { DataflowSection.Initialization, bounds(DataflowCheckpoint.MonitorInitializing, DataflowCheckpoint.PortfolioSettingsXmlParsing) },
                { DataflowSection.SymbolsApplying, bounds(DataflowCheckpoint.SymbolRequestSending, DataflowCheckpoint.SymbolRequestExecuting) },
                { DataflowSection.SymbolBunchApplying, bounds(DataflowCheckpoint.BodyResolvedExpressionsProcessingStart, DataflowCheckpoint.BodyResolvedExpressionsProcessingFinish) },
                { DataflowSection.Refresh, bounds(DataflowCheckpoint.RefreshingStart, DataflowCheckpoint.RefreshingEnd) },
                { DataflowSection.DirectX, bounds(DataflowCheckpoint.GridUIRedrawBegin, DataflowCheckpoint.GridUIRedrawEnd) },
                { DataflowSection.Gdi, bounds(DataflowCheckpoint.PortfolioMonitorPainterStarted, DataflowCheckpoint.PortfolioMonitorPainterFinished) },
                { DataflowSection.SleepingUpdate, bounds(DataflowCheckpoint.Prepare, DataflowCheckpoint.Draw) },
                { DataflowSection.AsyncRequests, bounds(DataflowCheckpoint.AsyncRequestsStarted, DataflowCheckpoint.AsyncRequestsCompleted) },
                { DataflowSection.OptionWindowModelCommodityApplying, bounds(DataflowCheckpoint.OptionWindowModelCommodityApplyingStarted, DataflowCheckpoint.OptionWindowModelCommodityApplyingFinished) }
            };

        /// <summary>
        /// Guards the open-dataflow map and the checkpoint lists of the dataflows it holds.
        /// </summary>
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Its keys are the tracked sections. It is written only in the constructor, so
        /// ReportCheckpoint reads it outside the lock.
        /// </summary>
        private readonly Dictionary<DataflowSection, IList<IDataflowProcessor>> _processors = new Dictionary<DataflowSection, IList<IDataflowProcessor>>();
        /// <summary>
        /// Keyed by the reported id using the id's own equality; a DataflowReporter passes itself,
        /// so each reporter instance is its own dataflow.
        /// </summary>
        private readonly Dictionary<object, Dataflow> _openDataflows = new Dictionary<object, Dataflow>();

        /// <summary>
        /// Takes the tracked sections and their processors from the configurator.
        /// </summary>
        public DataflowTrackerImpl(IDataflowTrackerConfigurator configurator)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(configurator, "configurator");

            foreach (DataflowSection section in configurator.GetSections())
            {
                // A section the configurator lists twice keeps the processors from its first
                // appearance.
                if (!_processors.ContainsKey(section))
                {
                    _processors.Add(section, configurator.GetSectionProcessors(section));
                }
            }
        }

        /// <summary>
        /// Records the checkpoint with the current UTC time and runs the processors of every section
        /// the checkpoint ends.
        /// </summary>
        public void ReportCheckpoint(object dataflowId, DataflowCheckpoint checkpoint)
        {
            // A null id, or a configurator with no sections, records nothing and skips the time
            // read and the lock.
            if (dataflowId == null || _processors.Count == 0)
            {
                return;
            }

            // The time is read before taking the lock, so waiting for the lock does not shift the
            // recorded time.
            DateTime now = DateTime.UtcNow;
            // Finished dataflows are collected here so that processors run after the lock is
            // released and do not hold up other reporters.
            List<KeyValuePair<DataflowSection, Dataflow>> completed = new List<KeyValuePair<DataflowSection, Dataflow>>();

            lock (_syncRoot)
            {
                Dataflow dataflow;
                if (!_openDataflows.TryGetValue(dataflowId, out dataflow))
                {
                    // For an id with no open record, only a checkpoint that starts a tracked
                    // section opens one; any other checkpoint is dropped.
                    if (!startsTrackedSection(checkpoint))
                    {
                        return;
                    }

                    dataflow = new Dataflow();
                    _openDataflows.Add(dataflowId, dataflow);
                }

                dataflow.Checkpoints.Add(new KeyValuePair<DataflowCheckpoint, DateTime>(checkpoint, now));

                foreach (DataflowSection section in _processors.Keys)
                {
                    // Every configured section must have an entry in the bounds table, or this
                    // indexer throws KeyNotFoundException.
                    KeyValuePair<DataflowCheckpoint, DataflowCheckpoint> sectionBounds = _sectionBounds[section];
                    // For example, in Refresh, RefreshingStart opens the record and RefreshingEnd
                    // closes it. If one checkpoint ends two sections, the same dataflow goes to
                    // both sections' processors, and the second Remove does nothing. After
                    // removal, the same id needs a section's first checkpoint again to open a new
                    // record.
                    if (sectionBounds.Value == checkpoint && contains(dataflow, sectionBounds.Key))
                    {
                        completed.Add(new KeyValuePair<DataflowSection, Dataflow>(section, dataflow));
                        _openDataflows.Remove(dataflowId);
                    }
                }
            }

            foreach (KeyValuePair<DataflowSection, Dataflow> sectionDataflow in completed)
            {
                // An exception from one processor is logged, and the remaining processors and
                // sections still run.
                foreach (IDataflowProcessor processor in _processors[sectionDataflow.Key])
                {
                    try
                    {
                        processor.Process(sectionDataflow.Value);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "[DataflowTrackerImpl.ReportCheckpoint] Processor of section {0} failed.", sectionDataflow.Key);
                    }
                }
            }
        }

        /// <summary>
        /// True when the checkpoint is the first checkpoint of any configured section.
        /// </summary>
        private bool startsTrackedSection(DataflowCheckpoint checkpoint)
        {
            foreach (DataflowSection section in _processors.Keys)
            {
                if (_sectionBounds[section].Key == checkpoint)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A linear scan of the recorded checkpoints; a checkpoint reported more than once still
        /// counts once.
        /// </summary>
        private static bool contains(Dataflow dataflow, DataflowCheckpoint checkpoint)
        {
            foreach (KeyValuePair<DataflowCheckpoint, DateTime> pair in dataflow.Checkpoints)
            {
                if (pair.Key == checkpoint)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Key is the section's first checkpoint and Value its last, as the lookups above read
        /// them.
        /// </summary>
        private static KeyValuePair<DataflowCheckpoint, DataflowCheckpoint> bounds(DataflowCheckpoint first, DataflowCheckpoint last)
        {
            return new KeyValuePair<DataflowCheckpoint, DataflowCheckpoint>(first, last);
        }
    }
}
