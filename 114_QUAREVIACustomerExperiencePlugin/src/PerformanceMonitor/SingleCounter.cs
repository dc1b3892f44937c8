using System;
using QUAREVIA.CustomerExperience.Common;
using PerformanceCounter = System.Diagnostics.PerformanceCounter;

namespace QUAREVIA.CustomerExperience.Plugins.PerformanceMonitor
{
    /// <summary>
    /// Represents single instance performance counter.
    /// </summary>
    internal sealed class SingleCounter : CounterBase
    {
        private readonly PerformanceCounter _counter;
        /// <summary>Instantiate SingleCounter with <see cref="CounterConfiguration"/>.</summary>
        /// <param name="setting">Configuration of performance counter.</param>
        /// <exception cref="ArgumentNullException">counter.</exception>
        public SingleCounter(CounterConfiguration setting)
            : base(setting)
        {
            // The object name is adjusted the same way as in MultiCounter, so both kinds resolve
            // categories alike.
            var objectName = AgentContext.AdjustPerformanceCounter(setting.PerformanceObjectName);
            _counter = new PerformanceCounter(objectName, setting.CounterName, setting.InstanceName);
        }

        /// <summary>Implements custom logic to evaluate performance counter's value.</summary>
        /// <returns>Returns <c>NextValue()</c> value of performance counter.</returns>
        protected override double EvaluateValue()
        {
            // For rate counters the first NextValue usually returns 0, because a rate needs two
            // samples.
            return _counter.NextValue();
        }
    }
}
