/*
 * Two modes: closed-for-write files only, or files still open for writing.
 */
namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
	public enum FileCollectionMode
	{
		CollectedWriteClosedFilesOnly,
		CollectOpenForWritingFiles,
	}
}
