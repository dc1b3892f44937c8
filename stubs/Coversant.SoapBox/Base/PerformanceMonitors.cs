// Stand-in for Coversant.SoapBox.Base.PerformanceMonitors (Coversant.SoapBox). This replacement
// keeps no Windows performance counters; the monitor is only the single instance callers touch.

namespace Coversant.SoapBox.Base
{
    /// <summary>
    /// The library's performance monitor; it keeps no counters in this replacement.
    /// </summary>
    public sealed class PerformanceMonitors
    {
        private static readonly PerformanceMonitors _instance = new PerformanceMonitors();

        private PerformanceMonitors()
        {
        }

        public static PerformanceMonitors Instance
        {
            get { return _instance; }
        }
    }
}
