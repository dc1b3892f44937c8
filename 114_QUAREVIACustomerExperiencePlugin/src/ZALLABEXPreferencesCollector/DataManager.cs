/*
 * Turns a ZALLABEX private preferences directory into data elements that carry only what changed
 * since the previous run. The constructor picks a numbered per-installation folder under PCData in
 * the agent work directory, and that folder holds Last and Prev snapshots. GetData loads the
 * previous file list and ini entries from Last and rotates Last into Prev. It then copies the
 * filtered private files into Last, recording each file's handling result in _handledFileInfo, and
 * emits changed ini entries plus a compressed archive of changed binary files. Afterwards the
 * copies are deleted and only the saved lists stay in Last for the next comparison.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Plugins.ZallabexIssueReporter;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.Framework.Core.Utility.Xml;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Plugins.ZALLABEXPreferencesCollector
{
    internal class DataManager
    {
        private readonly ZALLABEXPreferencesCollectorConfigurationBase _config;
        private const string ZALLABEX_PRIVATE_DIR_NAME = "private";
        private const string LAST_DIR_NAME = "Last";
        private const string PREVIOUS_DIR_NAME = "Prev";
        private const string INI_FILE_EXTENSION = ".ini";
        /// <summary>
        /// DirMap.xml sits directly in PCData and is shared by every installation; the other three
        /// file names live inside one installation's Last folder.
        /// </summary>
        private const string DIR_MAP_FILE_NAME = "DirMap.xml";
        private const string FILE_LIST_TEXT_FILE_NAME = "FileList.txt";
        private const string FILE_LIST_XML_FILE_NAME = "FileList.xml";
        private const string INI_ENTRIES_FILE_NAME = "IniEntries.xml";

        private readonly string _currentPath;
        private readonly string _privatePath;
        private readonly string _lastPath;
        private readonly string _prevPath;
        // Handled file name dictionaries.
        private readonly SerializableSortedList<string /* file path (with relative part) */, PreferencesFileInfo> _handledFileInfo = new SerializableSortedList<string, PreferencesFileInfo>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Previous run's file list, read from Last by GetData; a binary file whose MD5 matches its
        /// entry here is marked NoChanges instead of being sent.
        /// </summary>
        private SerializableDictionary<string /* file path (with relative part) */, PreferencesFileInfo> _prevHandledFileInfo;
        /// <summary>
        /// Previous run's saved ini entries; a current entry is sent only when it is absent here or
        /// its value differs, ignoring case.
        /// </summary>
        private SerializableSortedList<string /* entry name */, string /* entry value */> _prevIniEntries;
        private readonly BaseComponent _component;

        /// <summary>
        /// Folder under AgentContext.WorkDirectory that holds DirMap.xml and one numbered folder
        /// per private path.
        /// </summary>
        internal static readonly string PreferencesCollectorDataDirName = "PCData";

        /// <summary>
        /// Resolves the private directory from the application path through ZallabexPathFinder.
        /// </summary>
        public DataManager(string pathToZALLABEX, ZALLABEXPreferencesCollectorConfigurationBase config, BaseComponent component)
            : this(config, component, ZallabexPathFinder.GetRegistryValue(ZALLABEX_PRIVATE_DIR_NAME, pathToZALLABEX))
        { }

        /// <summary>
        /// _currentPath and _privatePath must be assigned before the instance folder lookup, since
        /// getZALLABEXInstanceSpecificDir reads both and may write DirMap.xml.
        /// </summary>
        internal DataManager(ZALLABEXPreferencesCollectorConfigurationBase config, BaseComponent component, string privatePath)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(config, "config");
            QUAREVIAUtils.VerifyArgumentNotNull(component, "component");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(privatePath, "privatePath");

            _config = config;
            _component = component;
            _privatePath = privatePath;
            _currentPath = Path.Combine(AgentContext.WorkDirectory, PreferencesCollectorDataDirName);
            string zallabexInstanceSpecificDir = getZALLABEXInstanceSpecificDir();
            _lastPath = Path.Combine(Path.Combine(_currentPath, zallabexInstanceSpecificDir), LAST_DIR_NAME);
            _prevPath = Path.Combine(Path.Combine(_currentPath, zallabexInstanceSpecificDir), PREVIOUS_DIR_NAME);
        }

        /// <summary>
        /// Each call rotates the snapshots, so a second call compares against what the first one
        /// left; the returned elements are keyed by data element names built for the component.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> GetData()
        {
            // Read before the move below, because at this point Last still holds the previous
            // run's FileList.xml.
            _prevHandledFileInfo = GetHandledFileInfo(_lastPath);

            // Deserialize the ini entries dictionary.
            SerializableSortedList<string, string> prevIniEntries = XmlUtility.DeserializeObjectFromFile<SerializableSortedList<string, string>>(Path.Combine(_lastPath, INI_ENTRIES_FILE_NAME), false);
            _prevIniEntries = prevIniEntries.EnsureNotNull();

            // Clear all the handled file dictionaries.
            _handledFileInfo.Clear();

            // Keeps the previous snapshot one generation back; the filter passed to the copy runs
            // after this move and fills _handledFileInfo as it goes.
            DirectoryUtil.MoveDirectoryContent(_lastPath, _prevPath);
            DirectoryUtil.CopyDirectoryContent(_privatePath, _lastPath, filterFiles(_privatePath));

            return extractDataFromFiles();
        }

        internal string LastPath
        {
            get { return _lastPath; }
        }

        /// <summary>
        /// Reads FileList.xml from the given folder, keyed by path relative to the private
        /// directory.
        /// </summary>
        internal static SerializableDictionary<string, PreferencesFileInfo> GetHandledFileInfo(string path)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(path, "path");
            return XmlUtility.DeserializeObjectFromFile<SerializableDictionary<string, PreferencesFileInfo>>(Path.Combine(path, FILE_LIST_XML_FILE_NAME), false).EnsureNotNull();
        }

        /// <summary>
        /// Gives each private path a stable folder name across runs by persisting the mapping in
        /// DirMap.xml, so several installations keep separate histories.
        /// </summary>
        private string getZALLABEXInstanceSpecificDir()
        {
            string dirMapFilePath = Path.Combine(_currentPath, DIR_MAP_FILE_NAME);
            SerializableDictionary<string/*path*/, string/*directory*/> dirMap = XmlUtility.DeserializeObjectFromFile<SerializableDictionary<string, string>>(dirMapFilePath, false) ?? new SerializableDictionary<string, string>();
            
            string mappedDir;
            if (dirMap.TryGetValue(_privatePath, out mappedDir))
                return mappedDir;

            // Picks the lowest number whose directory does not exist yet and that is not already
            // mapped, for example "1" and "2" exist, so "3" is chosen.
            int dirNameCounter = 1;
            var dirNameStr = dirNameCounter.ToString();
            while (Directory.Exists(Path.Combine(_currentPath, dirNameStr)) || dirMap.Values.Contains(dirNameStr))
            {
                dirNameCounter++;
                dirNameStr = dirNameCounter.ToString();
            }
            dirMap.Add(_privatePath, dirNameStr);

            // Created here because DirMap.xml may be the first file written under PCData.
            if (!Directory.Exists(_currentPath))
            {
                Directory.CreateDirectory(_currentPath);
            }
            XmlUtility.SerializeObjectToFile(dirMap, dirMapFilePath);

            return dirNameStr;
        }

        /// <summary>
        /// Decides which private files get copied into Last and records a handling result for every
        /// file seen. Non-.ini files matching a BinaryFilesFilterMasks mask are dropped as
        /// FilteredByMask, while .ini files are never dropped by a mask. Remaining .ini files are
        /// copied. Other files are dropped when only ini files are processed, when their size can't
        /// be read, or when they exceed the limit.
        /// </summary>
        private string[] filterFiles(string dir)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(dir, "dir");
            var allFiles = DirectoryUtil.GetDirectoryFilesSafe(dir, SearchOption.AllDirectories);
            var binaryFilesFilterMasks = _config.BinaryFilesFilterMasks;
            var filterMaskedFiles = new List<string>();
            foreach (string mask in binaryFilesFilterMasks)
            {
                foreach (string filePath in DirectoryUtil.GetDirectoryFilesSafe(dir, mask, SearchOption.AllDirectories))
                {
                    if (isBinaryFile(filePath))
                        filterMaskedFiles.Add(filePath);

                }
            }
            foreach (var filePath in filterMaskedFiles)
            {
                updateHandledFileInfo(_privatePath, filePath, tryGetFileSize(filePath), FileHandlingResult.FilteredByMask);
            }

            // Removes the mask-filtered binaries so that none of them is judged again below.
            var remainingFiles = allFiles.Minus(filterMaskedFiles).ToArray();
            var skippedDueToSizeLimit = new List<string>();

            foreach (string filePath in remainingFiles)
            {
                if (isBinaryFile(filePath))
                {
                    var size = tryGetFileSize(filePath);
                    if (_config.ProcessIniFilesOnly)
                    {
                        skippedDueToSizeLimit.Add(filePath);
                        updateHandledFileInfo(_privatePath, filePath, size, FileHandlingResult.OnlyIniFilesProcessed);
                    }
                    else
                    {
                        if (size == null)
                        {
                            skippedDueToSizeLimit.Add(filePath);
                            updateHandledFileInfo(_privatePath, filePath, size, FileHandlingResult.FileAccessError);
                        }
                        else if (size.Value > _config.MaximumBinaryFileSize * _config.BinaryFileSizeUnitBytes)
                        {
                            // The limit is MaximumBinaryFileSize times BinaryFileSizeUnitBytes:
                            // with 5 and 1024 the limit is 5120 bytes, so a 6000-byte file lands
                            // here.
                            skippedDueToSizeLimit.Add(filePath);
                            updateHandledFileInfo(_privatePath, filePath, size, FileHandlingResult.BinaryFileSizeLimitExceeded);
                        }
                        else
                        {
                            updateHandledFileInfo(_privatePath, filePath, size, FileHandlingResult.HandledBinaryFile);
                        }
                    }
                }
                else
                {
                    // Ini files get no size, and they are always copied.
                    updateHandledFileInfo(_privatePath, filePath, null, FileHandlingResult.IniFile);
                }
            }

            // Returns the full paths to copy, which are all remaining files minus the skipped
            // binaries.
            return remainingFiles.Minus(skippedDueToSizeLimit).ToArray();
        }

        /// <summary>
        /// Keys by path relative to rootPath, so an entry made from the private directory and one
        /// made from its copy in Last replace each other. The MD5 hash is taken from the file at
        /// fullPath when the entry is written.
        /// </summary>
        private void updateHandledFileInfo(string rootPath, string fullPath, long? size, FileHandlingResult fileHandlingResult)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(rootPath, "rootPath");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(fullPath, "fullPath");

            var relativePath = DirectoryUtil.GetRelativePath(fullPath, rootPath);
            var preferencesFileInfo = new PreferencesFileInfo(relativePath, size, fileHandlingResult, Util.TryComputeMd5Hash(fullPath));
            if (_handledFileInfo.ContainsKey(relativePath))
                _handledFileInfo[relativePath] = preferencesFileInfo;
            else
                _handledFileInfo.Add(relativePath, preferencesFileInfo);
        }

        /// <summary>
        /// Any file whose extension is not .ini, compared ignoring case, counts as binary,
        /// including files with no extension.
        /// </summary>
        private static bool isBinaryFile(string path)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(path, "path");
            return Path.GetExtension(path).ToLowerInvariant() != INI_FILE_EXTENSION;
        }

        /// <summary>
        /// Ini data is gathered before binary data. FileList.xml is written only after
        /// getBinaryData has updated entries to NoChanges or FileAccessError, and it must be saved
        /// before deleteFiles clears _handledFileInfo.
        /// </summary>
        private IEnumerable<KeyValuePair<string, object>> extractDataFromFiles()
        {
            List<KeyValuePair<string, object>> dataElements = new List<KeyValuePair<string, object>>();
            dataElements.AddRange(getIniData());
            dataElements.AddRange(getBinaryData());

            // Serialize the current handled file info dictionary.
            XmlUtility.SerializeObjectToFile(_handledFileInfo, Path.Combine(_lastPath, FILE_LIST_XML_FILE_NAME));

            deleteFiles();

            return dataElements;
        }

        /// <summary>
        /// Uses only the file name, not its folder: file C:\p\User.ini, section Main, key Font
        /// gives [User.ini].[Main].[Font].
        /// </summary>
        private static string generateFullIniEntryName(string iniFileName, string sectionName, string keyName)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(iniFileName, "iniFileName");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(keyName, "keyName");
            return string.Format("[{0}].[{1}].[{2}]", Path.GetFileName(iniFileName), sectionName, keyName);
        }

        /// <summary>
        /// Reads every IniFile entry from its copy in Last and returns only entries that are new or
        /// changed; entries that disappeared since the last run produce nothing.
        /// </summary>
        private IDictionary<string, object> getIniData()
        {
            var dirFilesPaths = new List<string>();
            foreach (var fileInfo in _handledFileInfo.Values)
            {
                if (fileInfo.FileHandlingResult == FileHandlingResult.IniFile)
                    dirFilesPaths.Add(Path.Combine(_lastPath, fileInfo.Path));
            }

            // The full filtered set is then saved to IniEntries.xml, not just the changes, so the
            // next run compares against everything that exists now.
            var iniEntries = getIniEntries(dirFilesPaths);

            //serialize
            XmlUtility.SerializeObjectToFile(iniEntries, Path.Combine(_lastPath, INI_ENTRIES_FILE_NAME));

            var elements = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

            foreach (var iniEntry in iniEntries)
            {
                string oldValue;
                // The value comparison ignores case, so True and true count as unchanged.
                if (!_prevIniEntries.TryGetValue(iniEntry.Key, out oldValue) || string.Compare(oldValue, iniEntry.Value, true) != 0)
                {
                    var name = PluginConfigurationBase.GetDataElementName(_component, iniEntry.Key);
                    elements.Add(name, iniEntry.Value);
                }
            }
            return elements;
        }

        /// <summary>
        /// Builds at most one element: a compressed archive of new or changed binary files plus
        /// FileList.txt. It builds nothing when no file was handled at all.
        /// </summary>
        private IDictionary<string, object> getBinaryData()
        {
            var elements = new Dictionary<string, object>();

            if (_handledFileInfo.Count > 0)
            {
                var binaryfileInfoCollection = new List<FileInfo>();

                // Walks by index over Keys because the body replaces entries in the same list;
                // only existing keys are replaced, so positions don't shift.
                for (int i = 0; i < _handledFileInfo.Keys.Count; i++)
                {
                    var preferencesFileInfo = _handledFileInfo[_handledFileInfo.Keys[i]];
                    if (preferencesFileInfo.FileHandlingResult == FileHandlingResult.HandledBinaryFile)
                    {
                        var fullPath = Path.Combine(_lastPath, preferencesFileInfo.Path);

                        PreferencesFileInfo oldPref;
                        // A binary file goes into the archive when it is missing from the previous
                        // list or its MD5 differs; otherwise it is only marked NoChanges.
                        if (!_prevHandledFileInfo.TryGetValue(preferencesFileInfo.Path, out oldPref) || preferencesFileInfo.HashCode != oldPref.HashCode)
                        {
                            try
                            {
                                var fileInfo = new FileInfo(fullPath);
                                binaryfileInfoCollection.Add(fileInfo);
                            }
                            catch (Exception exc)
                            {
                                Log.Warn(exc, "Failed to get a binary file for processing.");
                                // A file that can't be opened as a FileInfo stays out of the
                                // archive and is recorded as FileAccessError.
                                updateHandledFileInfo(_lastPath, fullPath, preferencesFileInfo.Size, FileHandlingResult.FileAccessError);
                            }
                        }
                        else
                            updateHandledFileInfo(_lastPath, fullPath, preferencesFileInfo.Size, FileHandlingResult.NoChanges);

                    }
                }


                // Add a text file with the processed file information into binary data
                string fileListTextFilePath = Path.Combine(_lastPath, FILE_LIST_TEXT_FILE_NAME);
                // FileList.txt lists every handled file with its result, including filtered and
                // skipped ones, and is always added to the archive.
                using (StreamWriter sw = File.CreateText(fileListTextFilePath))
                {
                    sw.WriteLine(PreferencesFileInfo.HeaderString);
                    foreach (PreferencesFileInfo pfi in _handledFileInfo.Values)
                    {
                        sw.WriteLine(pfi);
                    }
                }

                binaryfileInfoCollection.Add(new FileInfo(fileListTextFilePath));

                var bytesToAdd = Util.CompressFiles(binaryfileInfoCollection, _lastPath);
                // Stored under the component's element name for BINARY_DATA_ELEMENT_NAME from the
                // issue reporter configuration.
                elements.Add(PluginConfigurationBase.GetDataElementName(_component, ZallabexIssueReporterConfiguration.BINARY_DATA_ELEMENT_NAME), bytesToAdd);
            }
            return elements;
        }

        /// <summary>
        /// An entry is volatile when it equals a configured name ignoring case, or when the name
        /// ends in .* and the entry starts with the part before the asterisk. For example,
        /// [User.ini].[Main].* matches every key in section Main of User.ini.
        /// </summary>
        private static bool isVolatileIniEntry(IEnumerable<string> volatileEntryNames, string entry)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(volatileEntryNames, "volatileEntryNames");
            QUAREVIAUtils.VerifyArgumentNotNull(entry, "entry");
            var stringComparison = StringComparison.InvariantCultureIgnoreCase;
            foreach (string volatileEntryName in volatileEntryNames)
            {
                if (volatileEntryName.Equals(entry, stringComparison))
                    return true;

                if (volatileEntryName.EndsWith(".*"))
                {
                    string startText = volatileEntryName.Substring(0, volatileEntryName.Length - 1);
                    if (entry.StartsWith(startText, stringComparison))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects non-default, non-volatile entries from each ini file, with
        /// VolatileDataInIniFiles split into one name per line. A file that fails to read is logged
        /// and skipped, but entries already added from it are kept.
        /// </summary>
        private SerializableSortedList<string, string> getIniEntries(IEnumerable<string> iniFileNames)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(iniFileNames, "iniFileNames");
            string[] volatileEntryNames = StringUtil.SplitAndTrimLines(_config.VolatileDataInIniFiles);
            var entries = new SerializableSortedList<string, string>(StringComparer.InvariantCultureIgnoreCase);
            foreach (string iniFilePath in iniFileNames)
            {
                try
                {
                    var iniFile = new IniFile(iniFilePath);
                    foreach (string section in iniFile.GetSections())
                    {
                        foreach (var keyValue in iniFile.GetKeysAndValues(section))
                        {
                            var entryName = generateFullIniEntryName(iniFilePath, section, keyValue.Key);
                            var value = keyValue.Value;
                            if (!isDefaultIniEntryValue(value) && !isVolatileIniEntry(volatileEntryNames, entryName))
                            {
                                entries.Add(entryName, keyValue.Value);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    Log.Error(exc, "Failed to get ini file entries: {0}.", iniFilePath);
                }
            }

            return entries;
        }

        /// <summary>
        /// Removes the copies, FileList.txt and all subfolders from Last, so only top-level files
        /// outside this list, such as FileList.xml and IniEntries.xml, survive for the next run.
        /// </summary>
        private void deleteFiles()
        {
            var fileListToDelete = new List<string>();

            foreach (string path in _handledFileInfo.Keys)
            {
                var fullPath = Path.Combine(_lastPath, path);
                fileListToDelete.Add(fullPath);
            }

            fileListToDelete.Add(Path.Combine(_lastPath, FILE_LIST_TEXT_FILE_NAME));

            DirectoryUtil.DeleteFilesSafe(fileListToDelete);
            DirectoryUtil.DeleteDirectoriesSafe(Directory.GetDirectories(_lastPath));
            _handledFileInfo.Clear();
        }

        /// <summary>
        /// Returns null when the file is missing or when any exception occurs while reading its
        /// length.
        /// </summary>
        private static long? tryGetFileSize(string path)
        {
            try
            {
                var fileInfo = new FileInfo(path);
                if (fileInfo.Exists)
                {
                    return fileInfo.Length;
                }
            }
            catch
            {
                // ignore all
            }
            return null;
        }

        /// <summary>
        /// True when the value's first character is one of IniFile.DefaultValueMarkers; a null or
        /// empty value is never treated as default.
        /// </summary>
        private static bool isDefaultIniEntryValue(string value)
        {
            foreach (var defaultValueMarker in IniFile.DefaultValueMarkers)
            {
                if (!string.IsNullOrEmpty(value) && value[0] == defaultValueMarker)
                    return true;
            }

            return false;
        }
    }
}
