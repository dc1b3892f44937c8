/*
 * Bit flags for collecting and zipping; each is a distinct power of two, so they combine.
 */
using System;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
	[Flags]
	public enum FilterAndZipOptions
	{
		None = 0,
		AddFileNamesToProcessedHistory = 1,
		ThrowExceptionOnError = 1 << 1,
		AutoSaveProcessedHistory = 1 << 2,
		DeleteSourceFilesAfterZip = 1 << 3,
		RenamePreparedSourceFilesAfterZip = 1 << 4,
	}
}
