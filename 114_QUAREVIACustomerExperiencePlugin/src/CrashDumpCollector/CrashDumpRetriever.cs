/*
 * Finds crash dump files by path mask and zips them. It records the dump paths it has handled in
 * an XML history file so that later runs skip them. The constructor resolves the history path and
 * loads the list. FileShouldBeProcessed filters against the list, AddFileNameToProcessedHistory
 * adds to it, and SaveProcessedCrashDumpList writes it back. When a run picks up dumps, a second
 * pass gathers additional files, and the $(SpottedCrashDump.Directory) macro in that pass resolves
 * to the folders of the dumps just found.
 */
using System;
using System.IO;
using System.Linq;
using QUAREVIA.CustomerExperience.Plugins.FileManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Xml;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
	public class CrashDumpRetriever : FileCollector
	{
		const string PROCESSED_CRASH_DUMPS_LIST_FILE_NAME = "ProcessedCrashDumps.xml";

		readonly string _processedCrashDumpsListFilePath;
		readonly SerializableSortedList<string, object> _allProcessedCrashDumps = new SerializableSortedList<string, object>(StringComparer.InvariantCultureIgnoreCase);
		readonly bool _collectAll;

		public CrashDumpRetriever(CrashDumpRetrieverConfiguration configuration, bool collectAll)
			: base(configuration)
		{
			// Must run first, because getProcessedCrashDumpList reads this field to find the file
			// to load.
			_processedCrashDumpsListFilePath = getProcessedCrashDumpsListFilePath(configuration);
			_allProcessedCrashDumps = getProcessedCrashDumpList();
			_collectAll = collectAll;
		}

		public FileCollectionResult CollectAndZipFilesByMask(
			string fileLocationsAndMasks,
			string additionFileLocationsAndMasks,
			FilterAndZipOptions options = FilterAndZipOptions.AddFileNamesToProcessedHistory | FilterAndZipOptions.AutoSaveProcessedHistory)
		{
			var primaryResult = CollectAndZipFilesByMask(fileLocationsAndMasks, FileCollectionMode.CollectedWriteClosedFilesOnly,
				options, null);
			// The follow-up pass runs only when the primary pass produced zips or skipped files. A
			// run that found nothing leaves the history unsaved.
			if (!CollectionsUtil.IsEmpty(primaryResult.OutputZipFiles) || !CollectionsUtil.IsEmpty(primaryResult.SkippedSourceFiles))
			{
				// Saved before the additional pass. That pass is given no options, so it asks for
				// no history updates.
				if (options.HasFlag(FilterAndZipOptions.AutoSaveProcessedHistory))
					SaveProcessedCrashDumpList();
				var spCdMI = new CustExpMacroInterpreter();
				// Maps each primary source file to its folder for the macro. For example,
				// c:\dumps\a.dmp yields c:\dumps.
				spCdMI.Add(new SpottedCrashDumpPathFinder(primaryResult.SourceFiles));
				// Uses the mode that also takes files still open for writing, unlike the primary
				// dump pass.
				var additionalResult = CollectAndZipFilesByMask(additionFileLocationsAndMasks,
					FileCollectionMode.CollectOpenForWritingFiles, FilterAndZipOptions.None, spCdMI);
				primaryResult.Merge(additionalResult);
			}
			// Rebuilt from the merged primary result, carrying its zips, skipped-file info and
			// processed files.
			return new FileCollectionResult(primaryResult.OutputZipFiles, primaryResult.GetSkippedSourceFilesInfo(), primaryResult.ProcessedFiles);
		}

		protected override bool FileShouldBeProcessed(string filePath)
		{
			// With collectAll the history is ignored, so every file that passes the base check is
			// taken again. Otherwise a path already in the history is skipped.
			return base.FileShouldBeProcessed(filePath) && ( !_allProcessedCrashDumps.ContainsKey(filePath) || _collectAll);
		}

		protected override void AddFileNameToProcessedHistory(string filePath)
		{
			// Only the key matters. Assigning through the indexer makes a repeated path overwrite
			// itself instead of throwing.
			_allProcessedCrashDumps[filePath] = null;
		}

		public void SaveProcessedCrashDumpList()
		{
			// Creates the folder first, since the configured path may point to a directory that
			// does not exist yet.
			DirectoryUtil.EnsureDirectoryExists(Path.GetDirectoryName(_processedCrashDumpsListFilePath));
			XmlUtility.SerializeObjectToFile(_allProcessedCrashDumps, _processedCrashDumpsListFilePath);
		}

		SerializableSortedList<string, object> getProcessedCrashDumpList()
		{
			if (!File.Exists(_processedCrashDumpsListFilePath))
			{
				//check if old location has file and read it from there
				var path = Path.Combine(CurrentPath, PROCESSED_CRASH_DUMPS_LIST_FILE_NAME);
				// A file in CurrentPath is read when the configured one is absent. The next save
				// writes to the configured path instead.
				if (File.Exists(path))
				{
					return deserializeProcessedCrashDumpList(path);
				}
				// Neither file exists at this point, so the catch and null fallback in
				// deserializeProcessedCrashDumpList are left to supply the starting list.
				return deserializeProcessedCrashDumpList(_processedCrashDumpsListFilePath);
			}
			else
			{
				return deserializeProcessedCrashDumpList(_processedCrashDumpsListFilePath);
			}
		}

		string getProcessedCrashDumpsListFilePath(CrashDumpRetrieverConfiguration configuration)
		{
			if (!string.IsNullOrEmpty(configuration.ProcessedCrashDumpsListFilePath))
			{
				var paths = PathUtil.ExpandEnvironmentVariablesAndMacros(configuration.ProcessedCrashDumpsListFilePath, new CustExpMacroInterpreter());
				// A macro that expands to zero paths or to several is logged and falls through to
				// the default file in CurrentPath.
				if (paths != null && paths.Length == 1)
					return paths.Single();

				Log.Error("Faled to get processed crash dumps list file location path by macro: '{0}'.", configuration.ProcessedCrashDumpsListFilePath);
			}

			return Path.Combine(CurrentPath, PROCESSED_CRASH_DUMPS_LIST_FILE_NAME);
		}

		static SerializableSortedList<string, object> deserializeProcessedCrashDumpList(string filePath)
		{
			SerializableSortedList<string, object> list = null;
			try
			{
				list = XmlUtility.DeserializeObjectFromFile<SerializableSortedList<string, object>>(filePath, false);
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "Failed to deserialize processed crash dumps list from file: {0}.", filePath);
			}

			// A read failure is logged as a warning and a null result is replaced, so a missing or
			// unreadable history starts with an empty list.
			return list ?? new SerializableSortedList<string, object>();
		}
	}
}
