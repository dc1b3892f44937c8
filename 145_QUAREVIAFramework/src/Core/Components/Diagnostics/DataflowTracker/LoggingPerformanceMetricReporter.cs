/*
 * Times the span from BeginReport to EndReport with one stopwatch and logs it in milliseconds
 * under the counter name; CancelReport drops a running span.
 */
namespace QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker
{
    using System.Diagnostics;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Core.Utility.Diagnostics;

    /// <summary>
    /// Measures the time from <see cref="BeginReport"/> to <see cref="EndReport"/> and writes it to
    /// the debug log under the counter's name.
    /// </summary>
    internal sealed class LoggingPerformanceMetricReporter : IPerformanceMetricReporter
    {
        private readonly string _counterName;
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public LoggingPerformanceMetricReporter(string counterName)
        {
            _counterName = counterName;
        }

        public void BeginReport()
        {
            // Reset first, so a repeated BeginReport restarts from zero rather than adding to the
            // earlier span.
            _stopwatch.Reset();
            _stopwatch.Start();
        }

        public void EndReport()
        {
            // A stopped stopwatch means no open span (never begun, cancelled or already ended), so
            // nothing is logged.
            if (!_stopwatch.IsRunning)
            {
                return;
            }

            _stopwatch.Stop();
            Log.Debug("[PerformanceLog] {0}: {1} ms.", _counterName, _stopwatch.Elapsed.TotalMilliseconds);
        }

        public void CancelReport()
        {
            // Reset also stops the stopwatch, so the next EndReport logs nothing.
            _stopwatch.Reset();
        }
    }
}
