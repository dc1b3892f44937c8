using System;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
	/// <summary>
	/// Base configuration for Crash Dump Collector agent and data request.
	/// </summary>
	[Serializable]
	public abstract class CrashDumpCollectorConfigurationBase : AgentPluginConfigurationBase
	{
		/// <summary>
		/// One megabyte, 1024 * 1024; the size property is stored in these units.
		/// </summary>
		private const long CRASH_DUMP_MAXIMUM_FILE_SIZE_UNIT_BYTES = 1048576L;

		private readonly List<CrashDumpLocationConfiguration> _items = new List<CrashDumpLocationConfiguration> ();
		private bool _collectAll;
		/// <summary>
		/// 1600 MB; being ushort, the setting can reach only 65535 MB.
		/// </summary>
		private ushort _maximumFileSize = 1600;
		private bool _unzipGzFilesBeforeZip;
		/// <summary>
		/// Files older than two weeks are skipped by default.
		/// </summary>
		private uint _oldestCollectedFilesAgeDays = 14;

		/// <summary>
		/// Default locations settings used for CSA workstations.
		/// </summary>
		public static readonly CrashDumpLocationConfiguration[] DefaultLocations = CreateDefaultLocations ();

		/// <summary>
		/// Builds a new set of default locations settings.
		/// </summary>
		protected static CrashDumpLocationConfiguration[] CreateDefaultLocations ()
		{
			return new CrashDumpLocationConfiguration[]
		{
			new CrashDumpLocationConfiguration ("CrashDumpInZALLABEX",
                                                @"$(ZALLABEXPathFinder.log)\strc_*.dmp",
                                                @"$(ZALLABEXPathFinder.log)\*.log"),
			new CrashDumpLocationConfiguration ("CrashDumpInQUAREVIAServer",
                                                @"$(QUAREVIADataServerPaths.LogRoot)\strc_*.dmp",
                                                @"$(SpottedCrashDump.Directory)\*.log"),
            new CrashDumpLocationConfiguration ("CrashDumpInGateway",
                                                @"c:\gateway.example\applications\**\strc_*.dmp",
                                                string.Empty),
		};
		}

		/// <summary>
		/// Builds a new default crash report dialog dumps and logs location settings.
		/// </summary>
		private static CrashReportDialogDumpLocationConfiguration CreateDefaultCrashReportDialogDumpsLocation ()
		{
			return new CrashReportDialogDumpLocationConfiguration (
				CrashDumpCollectorPluginConfiguration.CrashReportDialogDataElementName,
				String.Join (Environment.NewLine,
					@"$(ZALLABEXPathFinder.log)\strc_quarevia_*.dmp",
					@"$(ZALLABEXPathFinder.log)\strc_sp_crash_quarevia_*.dmp",
					@"$(ZALLABEXPathFinder.log)\strc_mtf2_quarevia_*.dmp"),
				@"$(ZALLABEXPathFinder.log)\*.log");
		}

		#region Constructors-and-Destructor...

		/// <summary>
		/// Initializes a new instance of the <see cref="CrashDumpCollectorConfigurationBase"/> class.
		/// </summary>
		protected CrashDumpCollectorConfigurationBase ()
		{
			// The parameterless path leaves Items empty and the dialog item blank; deserialization
			// or SetDefaultDataRequestConfiguration fills them afterwards.
			CrashReportDialogItem = new CrashReportDialogDumpLocationConfiguration ();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CrashDumpCollectorConfigurationBase" /> class.
		/// </summary>
		/// <param name="id">Configuration ID.</param>
		/// <param name="configurationSetID">ID of a configuration set this configuration refers to.</param>
		/// <param name="pluginID">ID of a data plug-in this configuration refers to.</param>
		protected CrashDumpCollectorConfigurationBase (Int32 id, Int32 configurationSetID, Int32 pluginID) :
			base (id, configurationSetID, pluginID)
		{
			// New copies of the default entries are added, so each configuration edits only
			// its own entries.
			_items.AddRange (CreateDefaultLocations ());
			CrashReportDialogItem = CreateDefaultCrashReportDialogDumpsLocation ();
			ProcessedCrashDumpsListFilePath = @"$(ZALLABEXPathFinder.log)\processed-dumps.xml";
		}

		#endregion

		#region Data members...

		/// <summary>
		/// The crash dump collector source settings set.
		/// </summary>
		[DisplayName ("Crash Dump Locations")]
		[Description("Collection of named crash dump location configurations.")]
		[TypeConverter (typeof (EditableCollectionConverter))]
		[Category ("Collected Data")]
		public List<CrashDumpLocationConfiguration> Items
		{
			get
			{
				return _items;
			}
		}

		/// <summary>
		/// Crash report dialog dump location configuration.
		/// </summary>
		[DisplayName ("Crash Report Dialog")]
		[Description ("Crash report dialog dump location configuration.")]
		[Category ("Collected Data")]
		public CrashReportDialogDumpLocationConfiguration CrashReportDialogItem
		{
			get;
			set;
		}

		/// <summary>
		/// Maximum crash dump file size. If it is exceeded, the system just sends a notification without uploading the file.
		/// </summary>
		[DisplayName ("Maximum File Size (MBytes)")]
		[Description ("Maximum crash dump file size. If it is exceeded, the system just sends a notification without uploading the file.")]
		[Category ("Collected Data")]
		public UInt16 MaximumFileSize
		{
			get
			{
				return _maximumFileSize;
			}
			set
			{
				_maximumFileSize = value;
			}
		}

		/// <summary>
		/// Indicates whether to unzip gz files before zipping.
		/// </summary>
		[DisplayName ("Unzip .gz files before zipping")]
		[Description ("Indicates whether to unzip .gz files before zipping.")]
		[Category ("Collected Data")]
		public bool UnzipGzFilesBeforeZip
		{
			get
			{
				return _unzipGzFilesBeforeZip;
			}
			set
			{
				_unzipGzFilesBeforeZip = value;
			}
		}

		/// <summary>
		/// Maximum crash dump file size specified in bytes. If it is exceeded, the system just sends a notification without uploading the file.
		/// </summary>
		[Browsable (false)]
		public Int64 MaximumFileSizeBytes
		{
			get
			{
				// The ushort is promoted to long before the multiply, so it cannot overflow; for
				// example, 1600 * 1048576 = 1677721600 bytes.
				return MaximumFileSize * CRASH_DUMP_MAXIMUM_FILE_SIZE_UNIT_BYTES;
			}
		}

		/// <summary>
		/// Age of the oldest collected files in days.
		/// </summary>
		[DisplayName ("Oldest files (days)")]
		[Description ("Age of the oldest collected files in days.")]
		[Category ("Collected Data")]
		public UInt32 OldestCollectedFilesAgeDays
		{
			get
			{
				return _oldestCollectedFilesAgeDays;
			}
			set
			{
				_oldestCollectedFilesAgeDays = value;
			}
		}

		/// <summary>
		/// Path for the list of processed crash dumps.
		/// </summary>
		[DisplayName ("Processed Crash Dumps List File Path")]
		[Description ("Path for temp file of the list of processed crash dumps." +
			"Examples: '$(ZALLABEXPathFinder.log)\\processed-dumps.xml' -- 'processed-dumps.xml' file in 'log' directory of currently running ZALLABEX;")]
		[Category ("Collected Data")]
		public string ProcessedCrashDumpsListFilePath
		{
			get;
			set;
		}

		/// <summary>
		/// List of data elements that should be captured by this data request.
		/// If empty, then all available elements may be captured.
		/// </summary>
		[Browsable (false)]
		public override IEnumerable<string> DataElements
		{
			get
			{
				foreach (var item in _items)
				{
					// One data element name per location entry, taken from its Name; entries that
					// share a name produce duplicate element names.
					yield return PluginConfigurationBase.GetDataElementName (this, item.Name);
				}
			}
		}
		#endregion

		#region Properties related to remote configuration GUI...

		/// <summary>
		/// Indicates whether to collect all or only new crash dumps.
		/// </summary>
		[DisplayName ("Collect All")]
		[Description ("Indicates whether to collect all or only new crash dumps.")]
		[Category ("Collected Data")]
		public virtual bool CollectAll
		{
			get
			{
				return _collectAll;
			}
			set
			{
				_collectAll = value;
			}
		}

		#endregion
	}
}
