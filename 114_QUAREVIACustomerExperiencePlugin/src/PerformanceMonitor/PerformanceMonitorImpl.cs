/*
 * Runs the performance monitor. Start builds a counter object for each configured entry, then
 * loops on the calling thread while IsRunning holds. Each cycle samples every counter, packs the
 * values that exist into data elements, hands the batch to OnDataCaptured and sleeps one second. A
 * counter that fails to build is logged and left out for the whole run. A counter that fails on
 * one sample is skipped only for that cycle.
 */
using System.Collections.Generic;
using System.Threading;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.PerformanceMonitor
{
    [ComponentDescription(2, "Performance Monitor", PacConfigurationType = typeof(PerformanceMonitorConfiguration),
        CommonConfigurationType = typeof(BaseComponentConfiguration))]
    public class PerformanceMonitorImpl : BaseAgentPlugin
    {
        /// <summary>
        /// Pause in milliseconds between cycles; the full period is this pause plus the time spent
        /// reading counters.
        /// </summary>
        public const int SAMPLING_RATE = 1000;
        private readonly List<CounterBase> _counterCollection = new List<CounterBase>();

        /// <see cref="BaseAgentPlugin.Start"/>
        public override void Start(IAgentPluginConfiguration config)
        {
            base.Start(config);

            // The cast throws InvalidCastException if Configuration holds any other type; it is
            // read only after base.Start has received config.
            var cfg = (PerformanceMonitorConfiguration) Configuration;
            // Cleared so that a repeated Start does not keep counters from a previous run.
            _counterCollection.Clear();

            // Create performance counters instances
            foreach (CounterConfiguration item in cfg.CountersConfiguration)
            {
                try
                {
                    CounterBase counterItem = CounterBase.CreateCounter(item);
                    _counterCollection.Add(counterItem);
                }
                catch (System.Exception ex)
                {
                    Log.Warn(ex, "Failed to create Performance Counter by specified configuration '{0}'.", item);
                }
            }

            while (IsRunning)
            {
                var collection = new List<DataElement>();

                // Evaluate all counters and add them to report as attribute if value is available
                foreach (CounterBase counter in _counterCollection)
                {
                    string elementName = PluginConfigurationBase.GetDataElementName(this, counter.Configuration.Name);
                    try
                    {
                        double? value = counter.GetValue();

                        // A null value adds nothing for this counter in this cycle.
                        if (value.HasValue)
                        {
                            DataElement data = CreateDataElement(elementName, value);
                            collection.Add(data);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Log.Verbose(ex, "Failed to capture value with element name {0}", elementName);
                    }
                }

                // Called every cycle, even with an empty collection when no counter produced a
                // value.
                OnDataCaptured(collection);
                Thread.Sleep(SAMPLING_RATE);
            }
        }
    }
}
