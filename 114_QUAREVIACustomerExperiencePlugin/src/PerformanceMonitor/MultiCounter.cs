/*
 * Sums one performance counter across every instance of a performance object. A timer rebuilds the
 * instance list every 15 minutes, so instances that appear or disappear are picked up. Each
 * rebuild fills a fresh local list and then swaps the field reference under a lock. EvaluateValue
 * enumerates whichever list it found, so a read never sees a list still being filled.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;
using Collections = QUAREVIA.Framework.Core.Utility.CollectionsUtil;
using PerformanceCounter = System.Diagnostics.PerformanceCounter;

namespace QUAREVIA.CustomerExperience.Plugins.PerformanceMonitor
{
    /// <summary>
    /// Represents multi instance performance counter.
    /// </summary>
    internal sealed class MultiCounter : CounterBase
    {
        private readonly NonOverlappingTimer _refreshCounterListTimer;
        /// <summary>
        /// Fixed at 15 minutes; instances created or removed in between are seen only after the
        /// next refresh.
        /// </summary>
        private readonly TimeSpan _refreshInstance = TimeSpan.FromMinutes(15);
        private readonly object _counterListRefreshingSyncRoot = new object();
        private List<PerformanceCounter> _counters = new List<PerformanceCounter>();

        /// <summary>Instantiate MultiCounter with <see cref="CounterConfiguration"/>.</summary>
        /// <param name="setting">Configuration of performance counter.</param>
        /// <exception cref="ArgumentNullException">counter.</exception>
        public MultiCounter(CounterConfiguration setting)
            : base(setting)
        {
            _refreshCounterListTimer = new NonOverlappingTimer(_refreshInstance);
            _refreshCounterListTimer.Elapsed += onRefreshCounterListTimerElapsed;
            _refreshCounterListTimer.FireElapsedOnStart = true;
            _refreshCounterListTimer.Start(true);
        }

        /// <see cref="CounterBase.EvaluateValue"/>
        protected override double EvaluateValue()
        {
            // With an empty list, before the first refresh or when the object has no instances,
            // the sum is 0. A rate counter also returns 0 from its first NextValue call, so
            // counters new after a refresh add nothing for one read.
            double value = 0;
            foreach (var counter in _counters)
                value += counter.NextValue();

            return value;
        }

        private void onRefreshCounterListTimerElapsed(object sender, EventArgs e)
        {
            Util.TrySetCurrentThreadName("PerformanceMonitor:RefreshCounters");
            refreshCounterList();
        }

        private void refreshCounterList()
        {
            var counters = new List<PerformanceCounter>();
            // The object name passes through AgentContext.AdjustPerformanceCounter, the same
            // adjustment SingleCounter applies, before its instances are listed.
            string objectName = AgentContext.AdjustPerformanceCounter(Configuration.PerformanceObjectName);

            //Create performance counter by instance name.
            foreach (string instance in CounterMetaDataProvider.GetInstances(objectName))
            {
                try
                {
                    counters.Add(new PerformanceCounter(objectName, Configuration.CounterName, instance));
                }
                catch (Exception ex)
                {
                    // An instance that has vanished or cannot be opened is logged and skipped; the
                    // rest still form the new list.
                    Log.Warn(ex, "Can't create performance counter for instance {0}", instance);
                }
            }

            //Replacement of the counter collection must be synchronized.
            lock (_counterListRefreshingSyncRoot)
            {
                // Only this reference swap is locked; the list is never changed after it is
                // published.
                _counters = counters;
            }

            Log.Debug("The counter list has been refreshed.");
        }
    }
}
