/*
 * Turns one symbol request dataflow into a tab-separated timing line appended to the file given at
 * construction. Process reads four checkpoints, computes three spans between them, and writes
 * those spans after the start and finish timestamps. If any checkpoint is absent, an error is
 * logged and the line is skipped.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker.Processors;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.Service.Components.DataflowTrackerConfigurator
{
    public sealed class SymbolResolutionProcessor : IDataflowProcessor
    {
        private readonly string _fileName;

        public SymbolResolutionProcessor(string fileName)
        {
            _fileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fileName, "fileName");
        }

        public void Process(Dataflow dataflow)
        {
            try
            {
                // Uses ListOfPairsToDictionary, not the unique-pairs variant the initialization
                // processor uses. Values are DateTime stamps.
                var checkpoints = ProcessorUtil.ListOfPairsToDictionary(dataflow.Checkpoints);
                // Each span is the first checkpoint's time minus the second's. For example,
                // SymbolRequestStarting at 12:00:00.400 and SymbolRequestSending at 12:00:00.100
                // give 300 ms.
                var symbolRequestDurationTime = checkpoints[DataflowCheckpoint.SymbolRequestStarting] - checkpoints[DataflowCheckpoint.SymbolRequestSending];
                var totalTimeFromGroupRequestDelay = checkpoints[DataflowCheckpoint.SymbolRequestExecuting] - checkpoints[DataflowCheckpoint.SymbolRequestPosting];
                var totalTime = checkpoints[DataflowCheckpoint.SymbolRequestExecuting] - checkpoints[DataflowCheckpoint.SymbolRequestSending];
                // The start and finish stamps come from SymbolRequestSending and
                // SymbolRequestExecuting, the same pair that gives the total span.
                var formattedStartTime = checkpoints[DataflowCheckpoint.SymbolRequestSending].ToLocalTime().ToString("MM-dd-yyyy HH:mm:ss.fff");
                var formattedFinishTime = checkpoints[DataflowCheckpoint.SymbolRequestExecuting].ToLocalTime().ToString("MM-dd-yyyy HH:mm:ss.fff");

                // Five columns: start, finish, then the three spans in the order they are computed
                // above.
                ProcessorUtil.WriteLine(_fileName, string.Format("{0}\t{1}\t{2}\t{3}\t{4}",
                                                                 formattedStartTime,
                                                                 formattedFinishTime,
                                                                 ProcessorUtil.ConvertTimeSpanToString(symbolRequestDurationTime),
                                                                 ProcessorUtil.ConvertTimeSpanToString(totalTimeFromGroupRequestDelay),
                                                                 ProcessorUtil.ConvertTimeSpanToString(totalTime)));
            }
            catch (KeyNotFoundException exception)
            {
                // Only a missing checkpoint is handled here. Failures while writing the file
                // propagate to the caller.
                Log.Error(exception, "[SymbolResolutionProcessor.Process] Dataflow doesn't contain some expected checkpoints.");
            }
        }
    }
}
