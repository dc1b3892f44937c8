/*
 * Turns one finished dataflow into a block of timing lines written to a log file. The checkpoints
 * are folded into a lookup keyed by checkpoint. Start and finish times are written in local time,
 * then four durations in milliseconds, then a separator line. If a needed checkpoint is absent,
 * the lookup throws KeyNotFoundException, which is logged, and the remaining lines are not
 * written.
 */
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker.Processors;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Options.OptionWindow.Service.Components
{
    public sealed class OptionWindowModelCommodityApplyingProcessor : IDataflowProcessor
    {
        private readonly String _fileName;

        public OptionWindowModelCommodityApplyingProcessor(String fileName)
        {
            _fileName = fileName.EnsureArgumentNotNullOrEmpty(nameof(fileName));
        }

        public void Process(Dataflow dataflow)
        {
            try
            {
                // Every later value is read by indexing this dictionary, so a missing checkpoint
                // throws KeyNotFoundException into the catch below.
                IDictionary<DataflowCheckpoint, DateTime> pairs = ProcessorUtil.ListOfUniquePairsToDictionary(dataflow.Checkpoints);

                //
                // times - text representation
                //
                String start = pairs[DataflowCheckpoint.OptionWindowModelCommodityApplyingStarted].ToLocalTime().ToString("MM-dd-yyyy HH:mm:ss.fff");
                String finish = pairs[DataflowCheckpoint.OptionWindowModelCommodityApplyingFinished].ToLocalTime().ToString("MM-dd-yyyy HH:mm:ss.fff");

                // Both start and finish are looked up before this first write, so if either is
                // missing nothing is written. A missing checkpoint needed only for the durations
                // leaves these three lines already in the file.
                ProcessorUtil.WriteLine(_fileName, String.Format("Start time:  {0}.", start));
                ProcessorUtil.WriteLine(_fileName, String.Format("Finish time: {0}.", finish));
                ProcessorUtil.WriteLine(_fileName, Environment.NewLine);

                //
                // durations - text representation
                //
                TimeSpan total = pairs[DataflowCheckpoint.OptionWindowModelCommodityApplyingFinished] - pairs[DataflowCheckpoint.OptionWindowModelCommodityApplyingStarted];
                // Measured from the start of applying up to the moment symbol resolution starts;
                // e.g. started at 10:00:00.000 and resolution started at 10:00:00.250 gives 250
                // ms.
                TimeSpan symbols = pairs[DataflowCheckpoint.SymbolResolutionStarted] - pairs[DataflowCheckpoint.OptionWindowModelCommodityApplyingStarted];
                // Spans from requesting the calls/puts month symbol to the start of that request.
                TimeSpan monthSymbols = pairs[DataflowCheckpoint.CallsPutsMonthSymbolRequestStarted] - pairs[DataflowCheckpoint.RequestingCallsPutsMonthSymbol];
                // Spans from the start of creating option value outputs to the end of applying, so
                // it covers the tail of the whole operation.
                TimeSpan values = pairs[DataflowCheckpoint.OptionWindowModelCommodityApplyingFinished] - pairs[DataflowCheckpoint.CreatingOptionValueOutputsStarted];

                // {0,10} right-aligns the converted value in ten characters, and the tabs keep the
                // four duration lines in one column.
                ProcessorUtil.WriteLine(_fileName, String.Format("Commodity applying completed in\t\t\t{0,10}\tms.", ProcessorUtil.ConvertTimeSpanToString(total)));
                ProcessorUtil.WriteLine(_fileName, String.Format("Symbol resolution completed in\t\t\t{0,10}\tms.", ProcessorUtil.ConvertTimeSpanToString(symbols)));
                ProcessorUtil.WriteLine(_fileName, String.Format("Month symbols request completed in\t\t{0,10}\tms.", ProcessorUtil.ConvertTimeSpanToString(monthSymbols)));
                ProcessorUtil.WriteLine(_fileName, String.Format("Option value outputs creation completed in\t{0,10}\tms.", ProcessorUtil.ConvertTimeSpanToString(values)));
                ProcessorUtil.WriteLine(_fileName, "===================================================================");
            }
            catch (KeyNotFoundException ex)
            {
                // Only missing checkpoints are caught here; any other exception, such as one
                // raised while writing the file, reaches the caller.
                Log.Error(ex, "[OptionWindowModelCommodityApplyingProcessor.Process] Dataflow doesn't contain some expected checkpoints.");
            }
        }
    }
}
