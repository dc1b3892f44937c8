using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Domain.Data.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.ZALLABEXPreferencesCollector
{
	/// <summary>
	/// Settings shared by the plug-in configuration and the data request configuration of the
	/// preferences collector: what is collected from the private directory and the size limits.
	/// </summary>
	[Serializable]
	public abstract class ZALLABEXPreferencesCollectorConfigurationBase : AgentPluginConfigurationBase
	{
		private const long BytesInMegabyte = 1024 * 1024;

		protected ZALLABEXPreferencesCollectorConfigurationBase()
		{
			FileLocationsAndMasks = @"$(ZALLABEXPathFinder.private)\**\*.*";
			MaximumBinaryFileSize = 10;
			OldestCollectedFilesAgeDays = 0;
			BinaryFilesFilterMasks = new string[0];
			VolatileDataInIniFiles = string.Empty;
		}

		protected ZALLABEXPreferencesCollectorConfigurationBase(int id, int configurationSetID, int pluginID)
			: base(id, configurationSetID, pluginID)
		{
			FileLocationsAndMasks = @"$(ZALLABEXPathFinder.private)\**\*.*";
			MaximumBinaryFileSize = 10;
			OldestCollectedFilesAgeDays = 0;
			BinaryFilesFilterMasks = new string[0];
			VolatileDataInIniFiles = string.Empty;
		}

		/// <summary>
		/// Gets or sets whether only changed files or all files are collected.
		/// </summary>
		[DisplayName("Data collection mode")]
		[Category("Collected Data")]
		public ZALLABEXPreferencesCollectorDataCollectionMode DataCollectionMode { get; set; }

		/// <summary>
		/// Gets or sets whether binary files are skipped and only ini files are processed.
		/// </summary>
		[DisplayName("Process ini files only")]
		[Category("Collected Data")]
		public bool ProcessIniFilesOnly { get; set; }

		/// <summary>
		/// Gets or sets the largest binary file collected, in units of <see cref="BinaryFileSizeUnitBytes"/>.
		/// </summary>
		[DisplayName("Maximum binary file size, MB")]
		[Category("Collected Data")]
		public double MaximumBinaryFileSize { get; set; }

		/// <summary>
		/// Gets the number of bytes in one unit of <see cref="MaximumBinaryFileSize"/>.
		/// </summary>
		[Browsable(false)]
		public long BinaryFileSizeUnitBytes
		{
			get { return BytesInMegabyte; }
		}

		/// <summary>
		/// Gets or sets the masks of binary files that are never collected.
		/// </summary>
		[DisplayName("Binary files filter masks")]
		[Category("Collected Data")]
		public string[] BinaryFilesFilterMasks { get; set; }

		/// <summary>
		/// Gets or sets the ini entries that change by themselves and are not reported, one a line,
		/// in the form [file].[section].[key]; a trailing ".*" matches every key.
		/// </summary>
		[DisplayName("Volatile data in ini files")]
		[Category("Collected Data")]
		[EditorAppearance(TextMode = TextBoxMode.MultiLine, Height = 60)]
		public string VolatileDataInIniFiles { get; set; }

		/// <summary>
		/// Gets or sets the file locations and masks collected in the "Collect All Files" mode.
		/// </summary>
		[DisplayName("File Paths & Masks")]
		[Category("Collected Data")]
		public string FileLocationsAndMasks { get; set; }

		/// <summary>
		/// Gets or sets the age in days of the oldest file collected in the "Collect All Files" mode; 0 means no limit.
		/// </summary>
		[DisplayName("Oldest collected files age, days")]
		[Category("Collected Data")]
		public uint? OldestCollectedFilesAgeDays { get; set; }

		/// <summary>
		/// Gets or sets whether .gz files are unzipped before they are zipped.
		/// </summary>
		[DisplayName("Unzip .gz files before zip")]
		[Category("Collected Data")]
		public bool UnzipGzFilesBeforeZip { get; set; }
	}
}
