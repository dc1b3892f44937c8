// Stand-in for Coversant.SoapBox.Base.SafePerformanceCounter (Coversant.SoapBox): the switch for
// Windows performance counters. This replacement writes no counters whatever the switch says.

namespace Coversant.SoapBox.Base
{
    /// <summary>
    /// The global switch for performance counters.
    /// </summary>
    public static class SafePerformanceCounter
    {
        public static bool PerformanceCountersEnabled { get; set; } = true;
    }
}
