using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
	/// <summary>
	/// Crash dump collector agent plug-in configuration.
	/// </summary>
	[Serializable]
	public class CrashDumpCollectorPluginConfiguration : CrashDumpCollectorConfigurationBase
	{
		#region Constructors-and-Destructor...

		/// <summary>
		/// Initializes a new instance of the <see cref="CrashDumpCollectorPluginConfiguration"/> class.
		/// </summary>
		public CrashDumpCollectorPluginConfiguration ()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CrashDumpCollectorPluginConfiguration" /> class.
		/// </summary>
		/// <param name="id">Configuration ID.</param>
		/// <param name="configurationSetID">ID of a configuration set this configuration refers to.</param>
		/// <param name="pluginID">ID of a data plug-in this configuration refers to.</param>
		public CrashDumpCollectorPluginConfiguration (Int32 id, Int32 configurationSetID, Int32 pluginID) :
			base (id, configurationSetID, pluginID)
		{
			// Only configurations built with IDs get these attributes; the parameterless
			// constructor, used when deserializing, leaves them to the stored data.
			Attributes = DataElementAttributes.Store | DataElementAttributes.NonInput;
		}

		#endregion

		#region Data members...

		/// <summary>
		/// Crash dumps scan mode. The system can scan for new crash dumps whether on CE agent startup, or periodically.
		/// </summary>
		[DisplayName ("Scan Mode")]
		[Description ("Crash dumps scan mode. The system can scan for new crash dumps whether on CE agent startup, or periodically.")]
		[Category ("Collected Data")]
		public CrashDumpScanMode ScanMode
		{
			get
			{
				return _scanMode;
			}
			set
			{
				_scanMode = value;
			}
		}
		/// <summary>
		/// Periodic scanning is the default; with Once, the plug-in scans a single time and then
		/// stops itself.
		/// </summary>
		CrashDumpScanMode _scanMode = CrashDumpScanMode.Periodically;

		/// <summary>
		/// Crash dumps scan period. It is used when scan mode is set to periodical.
		/// </summary>
		[DisplayName ("Scan Period")]
		[Description ("Crash dumps scan period. It is used when scan mode is set to periodical.")]
		[Category ("Collected Data")]
		public SerializableTimeSpan ScanPeriod
		{
			get
			{
				return _scanPeriod;
			}
			set
			{
				_scanPeriod = value;
			}
		}
		// Five minutes by default.
		TimeSpan _scanPeriod = TimeSpan.FromMinutes (5);

		/// <summary>
		/// Indicates whether to collect all or only new crash dumps.
		/// </summary>
		[Browsable (false)]
		public override bool CollectAll
		{
			// Overridden only to hide the setting from the property grid; the value is still
			// stored by the base class.
			get
			{
				return base.CollectAll;
			}
			set
			{
				base.CollectAll = value;
			}
		}

		/// <summary>
		/// The name of crash report dialog item in the collection.
		/// </summary>
		public static readonly string CrashReportDialogDataElementName = "CrashReportDialog";

		#endregion

		#region Base class overrides...

		/// <summary>
		/// Indicates whether current object is equal to another object.
		/// </summary>
		/// <param name="obj">The other object to be tested indicators equality against.</param>
		public override bool Equals (object obj)
		{
			return ObjectUtil.AreEqual (this, obj as CrashDumpCollectorPluginConfiguration);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		public override int GetHashCode ()
		{
			return 0;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		public override string ToString ()
		{
			return ObjectUtil.ToString (this);
		}

		#endregion
	}
}
