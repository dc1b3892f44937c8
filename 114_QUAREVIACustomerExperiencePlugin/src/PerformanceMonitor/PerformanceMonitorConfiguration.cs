/*
 * Configuration for the performance monitor plugin: a list of counter definitions. Each definition
 * gives a data-element name, a performance object, a counter, an instance and a TimeSpan. The
 * public constructor seeds the list from DefaultCounters. DataElements derives one element name
 * per configured counter, so adding or removing a counter changes the names listed. Equality and
 * text are delegated to ObjectUtil, and the hash code is constant.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.PerformanceMonitor
{
    [Serializable]
    public class PerformanceMonitorConfiguration : AgentPluginConfigurationBase
    {
        /// <summary>
        /// An instance of "_Total" reads the aggregate instance, and "quarevia" targets processes
        /// with that name. Objects such as Memory take an empty instance name. The Private Bytes
        /// entries use five seconds where the rest use one.
        /// </summary>
        public static readonly CounterConfiguration[] DefaultCounters =
        {
            new CounterConfiguration("TotalCPU", "Processor", "% Processor Time", "_Total", TimeSpan.FromSeconds(1)),
            new CounterConfiguration("QuareviaExeCPU", "Process", "% Processor Time", "quarevia", TimeSpan.FromSeconds(1)),
            new CounterConfiguration("MemoryPages", "Memory", "Pages/sec", String.Empty, TimeSpan.FromSeconds(1)),
            new CounterConfiguration("QuareviaExePageFaults", "Process", "Page Faults/sec", "quarevia", TimeSpan.FromSeconds(1)),
            new CounterConfiguration("NetworkBytesTotal", "Network Interface", "Bytes Total/sec", "_Total",
                TimeSpan.FromSeconds(1)),
            new CounterConfiguration("DiskQueueLength", "PhysicalDisk", "Avg. Disk Queue Length", "_Total",
                TimeSpan.FromSeconds(1)),
            new CounterConfiguration("QuareviaServerResponse", "QUAREVIA.IC", "Server Response Time (msec)", String.Empty,
                TimeSpan.FromSeconds(1)),
            new CounterConfiguration("QuareviaRTDSecondsBehind", "QUAREVIA.IC", "RTD Milliseconds Behind", String.Empty,
                TimeSpan.FromSeconds(1)),
            new CounterConfiguration("CEAgentExePrivateBytes", "Process", "Private Bytes",
                "QUAREVIA.CustomerExperience.AgentService", TimeSpan.FromSeconds(5)),
            new CounterConfiguration("QuareviaExePrivateBytes", "Process", "Private Bytes", "quarevia", TimeSpan.FromSeconds(5))
        };

        /// <summary>
        /// Starts empty; the public constructor fills it with the defaults, and the private one
        /// leaves it empty.
        /// </summary>
        private List<CounterConfiguration> _countersConfiguration = new List<CounterConfiguration>();

        [Description("Performance Monitor counters.\r\nFill counter fields and press \"Save\" to add a new counter.\r\nClear counter fields and press \"Save\" to remove a counter.")]
        [DisplayName("Counters")]
        [TypeConverter(
            "QUAREVIA.CustomerExperience.Center.Design.CounterConfigurationCollectionConverter, QUAREVIA.CustomerExperience.Center")]
        [Category("Collected Data")]
        [EditorAppearance(HtmlEncode = false)]
        public List<CounterConfiguration> CountersConfiguration
        {
            get => _countersConfiguration;
            set => _countersConfiguration = value;
        }

        [Browsable(false)]
        public override IEnumerable<string> DataElements
        {
            get
            {
                // Example: a configuration holding the ten defaults yields ten names, one from
                // GetDataElementName for each of TotalCPU, QuareviaExeCPU and so on, in list
                // order. An empty list yields none.
                var needToPublish = new List<string>();
                foreach (CounterConfiguration counterConfig in _countersConfiguration)
                {
                    needToPublish.Add(GetDataElementName(this, counterConfig.Name));
                }

                return needToPublish;
            }
        }

        /// <summary>
        /// Builds an instance with an empty counter list and no ids; it is reachable only from
        /// inside this class or through reflection.
        /// </summary>
        private PerformanceMonitorConfiguration()
        {
        }

        public PerformanceMonitorConfiguration(int id, int configurationSetID, int pluginID)
            : base(id, configurationSetID, pluginID)
        {
            // Every configuration built here starts with all ten defaults in their declared order.
            _countersConfiguration.AddRange(DefaultCounters);
        }

        public override bool Equals(object obj)
        {
            // The as-cast turns any other type into null, so such an object is compared against
            // null rather than throwing.
            return ObjectUtil.AreEqual(this, obj as PerformanceMonitorConfiguration);
        }

        public override int GetHashCode()
        {
            // A constant hash keeps any two instances that Equals accepts on the same hash code.
            return 0;
        }

        public override String ToString()
        {
            return ObjectUtil.ToString(this);
        }
    }
}
