/*
 * Holds two enums. One selects whether to collect only modified files or all files, and the other
 * is a per-file outcome code whose Description attributes carry readable text.
 */
using System.ComponentModel;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Plugins.ZALLABEXPreferencesCollector
{
	[TypeConverter(typeof(NamedEnumConverter))]
	public enum ZALLABEXPreferencesCollectorDataCollectionMode
	{
		[Description("Collect Modified Files Only")]
		CollectModifiedFilesOnly,
		[Description("Collect All Files")]
		CollectAllFiles
	}

	/// <summary>
	/// Outcome for one handled file. Every value except IniFile is described as a binary-file case,
	/// covering handled files, configuration filters, size limits, access or internal errors, and
	/// unchanged files.
	/// </summary>
	public enum FileHandlingResult
	{
		[Description("Binary file: Handled")]
		HandledBinaryFile,
		[Description("INI file")]
		IniFile,
		[Description("Binary file: Only INI files are processed by configuration")]
		OnlyIniFilesProcessed,
		[Description("Binary file: Filtered by mask")]
		FilteredByMask,
		[Description("Binary file: Size limit exceeded")]
		BinaryFileSizeLimitExceeded,
		[Description("Binary file: Archive size limit exceeded")]
		ArchiveSizeLimitExceeded,
		[Description("Binary file: File access error")]
		FileAccessError,
		[Description("Binary file: Internal error")]
		InternalError,
		[Description("Binary file: No changes")]
		NoChanges,
	}
}
