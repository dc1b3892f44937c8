/*
 * Holds settings for collecting bar usage log files. The common configuration describes the log
 * record layout: tab-separated field names, two date/time format strings and how long collected
 * logs are kept, all with defaults set in its constructor. The per-agent configuration gives the
 * scan period and the semicolon-separated path masks that the collector expands with macros.
 * ZallabexBarUsageCollectorImpl reads ScanPeriod and LogFilesPathAndMask, and uses
 * BINARY_DATA_ELEMENT_NAME to pick collected data items.
 */
using System;
using System.ComponentModel;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.Events;

namespace QUAREVIA.CustomerExperience.Plugins.ZallabexBarUsageCollector
{
	#region ZallabexBarUsageCollectorCommonConfiguration class

	[Serializable]
	public sealed class ZallabexBarUsageCollectorCommonConfiguration : BaseComponentConfiguration
	{
		#region Public members

		/// <summary>
		/// Eight field names joined by tabs, in the same order as the record item constants below,
		/// so a record splits on tabs into these fields.
		/// </summary>
		public const string DEFAULT_RECORD_FORMAT = "LogEntryDateTime" + "\t" +
													"BarType" + "\t" +
													"ZallabexRomNumber" + "\t" +
													"Symbol" + "\t" +
													"Interval" + "\t" +
													"GapType" + "\t" +
													"BarCount" + "\t" +
													"EarliestBarBuildDateTime";

		/// <summary>
		/// One fractional-second digit, e.g. "05-06-2013 13:50:37.5"; the earliest-bar format below
		/// uses three digits and puts the year first.
		/// </summary>
		public const string LOG_ENTRY_DATE_TIME_FORMAT = "MM-dd-yyyy HH:mm:ss.f";

		public const string EARLIEST_BAR_BUILD_DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";

		/// <summary>
		/// Field names matching the entries in DEFAULT_RECORD_FORMAT.
		/// </summary>
		public const string ZallabexRomNumberRecordItem = "ZallabexRomNumber";
		public const string SymbolRecordItem = "Symbol";
		public const string LogEntryDateTimeRecordItem = "LogEntryDateTime";
		public const string BarTypeRecordItem = "BarType";
		public const string IntervalRecordItem = "Interval";
		public const string GapTypeRecordItem = "GapType";
		public const string BarCountRecordItem = "BarCount";
		public const string EarliestBarBuildDateTimeRecordItem = "EarliestBarBuildDateTime";

		public ZallabexBarUsageCollectorCommonConfiguration( )
		{
			// Logs are kept 14 days by default; data not processed within that age is lost, as the
			// description states.
			LogFilesExpirationAge = TimeSpan.FromDays( 14 );
			RecordFormat = DEFAULT_RECORD_FORMAT;
			LogEntryDateTimeFormat = LOG_ENTRY_DATE_TIME_FORMAT;
			EarliestBarBuildDateTimeFormat = EARLIEST_BAR_BUILD_DATE_TIME_FORMAT;
		}

		[DisplayName( "Log Files Expiration Age" )]
		[Description( "The age at which log files collected by the component and containing ZALLABEX bar usage information expire. Log files should be " +
					  "processed before the expiration; otherwise, data they contain will be lost." )]
		[Category( "Data" )]
		public SerializableTimeSpan LogFilesExpirationAge{ get; set; }

		[DisplayName( "Record Format" )]
		[Description( "Format of a single record in a log file. For example, 'LogEntryDateTime\tBarType\tZallabexRomNumber\tSymbol\tInterval\tGapType\tBarCount\tEarliestBarBuildDateTime'. " +
					  "Where LogEntryDateTime - date/time of the log entry (e.g. '05-06-2013 13:50:37.5'), " +
					  "BarType - type of bars (e.g. 'subminute'), " +
					  "ZallabexRomNumber - client ROM number (e.g. '12345'), " +
					  "Symbol - symbol (e.g. 'F.US.EPM13'), " +
					  "Interval - sub-minute interval (e.g. '10'), " +
					  "GapType - gap type (e.g. '0 – regular'), " +
					  "BarCount - number of bars requested (e.g. '1580'), " +
					  "EarliestBarBuildDateTime - date/time of the earliest bar (e.g. '2013-05-06 10:25:50.000')" )]
		[Category( "Log File Format" )]
		public string RecordFormat { get; set; }

		[DisplayName( "Log Entry Date/Time Format" )]
		[Description( "Format of the {Log Entry Date Time} part of the record. For example, 'MM-dd-yyyy HH:mm:ss.f'. " +
					  "Where 'y' stands for a year digit, 'M' - month digit, 'd' - day digit, 'h'/'H' - hour digit (12/24-hour format), " +
					  "'m' - minute digit, 's' - second digit, 'f' - milisecond digit, 'tt' -  AM/PM designator." )]
		[Category( "Log File Format" )]
		public string LogEntryDateTimeFormat { get; set; }

		[DisplayName( "Earliest Bar Build Date/Time Format" )]
		[Description( "Format of the {Earliest Bar Build Date Time} part of the record. For example, 'yyyy-MM-dd HH:mm:ss.fff'. " +
					  "Where 'y' stands for a year digit, 'M' - month digit, 'd' - day digit, 'h'/'H' - hour digit (12/24-hour format), " +
					  "'m' - minute digit, 's' - second digit, 'f' - milisecond digit, 'tt' -  AM/PM designator." )]
		[Category( "Log File Format" )]
		public string EarliestBarBuildDateTimeFormat { get; set; }

		public override bool Equals( object obj )
		{
			return ObjectUtil.AreEqual( this, obj as ZallabexBarUsageCollectorCommonConfiguration,
								  ObjectEqualityMode.SimpleComparison );
		}

		/// <summary>
		/// Returns a constant, so any two instances that Equals treats as equal always share a hash
		/// code.
		/// </summary>
		public override int GetHashCode( )
		{
			return 0;
		}

		public override string ToString( )
		{
			return ObjectUtil.ToString( this );
		}

		#endregion
	}

	#endregion



	#region ZallabexBarUsageCollectorConfiguration class

	[Serializable]
	public sealed class ZallabexBarUsageCollectorConfiguration : AgentPluginConfigurationBase
	{
		#region Public members

		/// <summary>
		/// Name of the data item the collector picks out of collected files; it must match the name
		/// the file manager produces.
		/// </summary>
		internal const string BINARY_DATA_ELEMENT_NAME = "Binary Data";

		/// <summary>
		/// Leaves ScanPeriod and LogFilesPathAndMask unset; only the parameterized constructor
		/// fills in defaults.
		/// </summary>
		public ZallabexBarUsageCollectorConfiguration( )
		{
		}

		public ZallabexBarUsageCollectorConfiguration( int id, int configurationSetID, int pluginID ) :
			base( id, configurationSetID, pluginID )
		{
			// Marks the captured data for storage and excludes it from input.
			Attributes = DataElementAttributes.Store | DataElementAttributes.NonInput;
			// Every four hours by default; the collector checks this period every 10 seconds.
			ScanPeriod = TimeSpan.FromHours( 4 );
			// The macro expands to the log directories of every installed data server instance,
			// and only files matching BarRequestsCE_*.log are picked up.
			LogFilesPathAndMask = @"$(QUAREVIADataServerPaths.LogRoot)\BarRequestsCE_*.log";
		}

		[DisplayName( "Scan period" )]
		[Description( "How often monitored directories are scanned for new log files." )]
		[Category( "Logs Collection" )]
		public SerializableTimeSpan ScanPeriod { get; set; }

		[DisplayName( "Log files paths & masks" )]
		[Description( "Log files locations and masks. Use semicolon as separator. Examples: 'C:\\QUAREVIAServer\\**\\*.log' -- this will search for files " + 
					  "matching '*.log' in all sub directories of 'C:\\QUAREVIAServer\\'; or " +
					  @"'$(QUAREVIADataServerPaths.LogRoot)\BarRequestsCE_*.log' -- search for files matching 'BarRequestsCE_*.log' in QUAREVIA Data Server (for all " +
					  "instances installed on machine) log directories; or 'C:\\QUAREVIAServer1\\log\\*; C:\\QUAREVIAServer2\\log\\*' -- search for all files in " +
					  "'C:\\QUAREVIAServer1\\log\\' and 'C:\\QUAREVIAServer2\\log\\' directories." )]
		[Category( "Logs Collection" )]
		public string LogFilesPathAndMask { get; set; }

		#endregion
	}

	#endregion
}
