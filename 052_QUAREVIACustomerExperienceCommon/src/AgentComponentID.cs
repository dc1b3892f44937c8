using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using System;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>Enum locates and identifies collector components.</summary>
    [ SuppressMessage( "Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue" ) ]
    public enum AgentComponentID
    {
        /// <summary>Identifies PC Properties component.</summary>
        PCProperties = 1,

        /// <summary>Identifies Performance Monitor component.</summary>
        PerformanceMonitor = 2,

        /// <summary>Identifies QUAREVIA IC Preferences Collector component.</summary>
        ZallabexPreferencesCollector = 5,

		/// <summary>Identifies External Data Sink component.</summary>
        ExternalDataSink = 6,

        /// <summary>Identifies Log Monitor component.</summary>
        LogMonitor = 7,

        /// <summary>Identifes Network Diagnostics component.</summary>
        NetworkDiagnostics = 8,

        /// <summary>Identifies Crash Dump collector component.</summary>
        CrashDumpCollector = 9,

        /// <summary>Identifies FileManager collector component.</summary>
        FileManager = 10,

		/// <summary>Identifies Exchange Usage collector component.</summary>
        ExchangeUsageCollector = 11,

        /// <summary>Identifies QUAREVIA IC Bar Usage Collector component.</summary>
        ZallabexBarUsageCollector = 12,

        /// <summary>Identifies QUAREVIA IC Events Collector component.</summary>
        ZallabexEventCollector = 13,

        /// <summary>Identifies MTF Stack Collector component.</summary>
        MtfStackCollector = 14,

		/// <summary>Identifies TraceRoute Collector component.</summary>
		TraceRoute = 15,

		/// <summary>Identifies QUAREVIA IC Usage Metric Collector component.</summary>
		ZallabexUsageMetricCollector = 16,

        /// <summary>Identifies QUAREVIA IC Preference Collector 2 component.</summary>
        ZallabexPreferenceCollector2 = 17
    }
}
