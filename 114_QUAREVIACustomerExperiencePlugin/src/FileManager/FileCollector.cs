/*
 * Finds files by location masks and filters them by file age and by whether they open under the
 * configured sharing mode. It then packs them into zip archives in the agent work directory's
 * CollectedData folder, grouping files so each archive's inputs total at most 50 MB unless one
 * file alone is larger. When UnzipGzFilesBeforeZip is set, .gz matches are first decompressed into
 * the Log folder in batches of up to 1 GB, and each batch is zipped before its temp copies are
 * removed. Every file travels as an OriginalAndTempFile pair, so size checks and zipping use the
 * temp copy while history, deletion and renaming use the original path. FilterAndZipResult values
 * from separate batches are merged, and ComposeFileCollectionResult reduces one to the public
 * FileCollectionResult.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.CodeDom.Compiler;
using System.Linq;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;
using static QUAREVIA.Framework.Core.Utility.Zipper;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
    public class FileCollector
    {
        private const string COLLECTED_DATA_DIR_NAME = "CollectedData";
        private const string LOGS_TEMP_DIR_NAME = "Log";
        /// <summary>
        /// Batch threshold on the summed lengths of the input files in one zip; a single file above
        /// it still gets its own archive if it passes MaximumFileSizeLimitBytes.
        /// </summary>
        private const long SIZE_LIMIT_FOR_DATA_ELEMENT = 50 * 1024 * 1024; //50 MB
        /// <summary>
        /// Used twice: a .gz whose recorded uncompressed size is above it is not decompressed, and
        /// decompressed copies in the Log folder are zipped and removed before their total would
        /// pass it.
        /// </summary>
        private const long SIZE_LIMIT_FOR_LOGS_TEMP_DIR = 1024L * 1024 * 1024; // 1048576 KB = 1024 MB = 1 GB

        #region MEMBER Properties

        private readonly string _currentPath;
        private readonly string _logsTempPath;
        private readonly FileCollectorConfiguration _configuration;

        #endregion

        #region CONSTRUCTION

        public FileCollector(FileCollectorConfiguration configuration)
        {
            _configuration = QUAREVIAUtils.EnsureArgumentNotNull(configuration, "configuration");
            // Both folders are fixed at construction from AgentContext.WorkDirectory. They are not
            // created here; zipFiles and CollectAndZipGZFiles create them on demand.
            _currentPath = Path.Combine(AgentContext.WorkDirectory, COLLECTED_DATA_DIR_NAME);
            _logsTempPath = Path.Combine(AgentContext.WorkDirectory, LOGS_TEMP_DIR_NAME);
        }

        #endregion

        #region PROPERTIES

        protected string CurrentPath
        {
            get { return _currentPath; }
        }

        public FileCollectorConfiguration Configuration
        {
            get { return _configuration; }
        }
        #endregion

        public FileCollectionResult CollectAndZipFilesByMask(
            string fileLocationsAndMasks, FilterAndZipOptions options = FilterAndZipOptions.None)
        {
            // Uses the configured Mode and the default macro interpreter, then reduces the
            // FilterAndZipResult to zip paths, skipped-file text and processed files.
            return ComposeFileCollectionResult(CollectAndZipFilesByMask(
                fileLocationsAndMasks, _configuration.Mode, options));
        }

        public FileCollectionResult CollectAndZipFiles(ICollection<string> filePaths, FilterAndZipOptions options = FilterAndZipOptions.None)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(filePaths, "filePaths");
            // Explicit paths bypass the age filter, the sharing-mode probe and .gz decompression,
            // and each file serves as its own temp copy. A missing path is skipped, or with
            // ThrowExceptionOnError it raises an InvalidOperationException.
            OriginalAndTempFile[] originalAndTempSystemInfos = filePaths.Select(filePath => new OriginalAndTempFile(new FileInfo(filePath))).ToArray();
            return ComposeFileCollectionResult(FilterAndZipFiles(originalAndTempSystemInfos, options));
        }

        public void MarkFilesAsCollected(ICollection<string> filePaths)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(filePaths, "filePaths");
            foreach (string filePath in filePaths)
            {
                // Only the overridable history hook is reached, so paths are marked without being
                // zipped.
                AddFileNameToProcessedHistory(filePath);
            }
        }

        protected FilterAndZipResult CollectAndZipFilesByMask(
            String fileLocationsAndMasks,
            FileCollectionMode mode,
            FilterAndZipOptions options = FilterAndZipOptions.None,
            MacroInterpreter interpreterOverride = null)
        {
            // The lazy Select is enumerated again by each Where below, which builds fresh FileInfo
            // objects over the already materialized path collection on each pass.
            var files = getMatchingFilesPaths(fileLocationsAndMasks, mode, interpreterOverride).Select(filePath => new FileInfo(filePath));
            if (Configuration.UnzipGzFilesBeforeZip)
            {
                // The extension test is case-sensitive, so a name ending in .GZ goes with the
                // regular files and is zipped still compressed.
                var regularFiles = files.Where(item => item.Extension != ".gz");
                var gzFiles = files.Where(item => item.Extension == ".gz");
                // Regular files are zipped directly, and the .gz results are merged into the same
                // FilterAndZipResult so the caller sees one combined result.
                var result = FilterAndZipFiles(regularFiles.Select(file => new OriginalAndTempFile(file)), options);
                result.Merge(CollectAndZipGZFiles(gzFiles, options));
                return result;
            }
            return FilterAndZipFiles(files.Select(file => new OriginalAndTempFile(file)), options);
        }

        /// <summary>
        /// Returns the uncompressed size stored in the last four bytes of a gzip file. It returns 0
        /// when the file is not gzip, cannot be read, or any step throws, and callers treat 0 as
        /// unknown.
        /// </summary>
        private static uint GetGzOriginalFileSize(FileInfo fileInfo)
        {
            try
            {
                using (var fileStream = fileInfo.OpenRead())
                {
                    // Check if GZ file
                    var header = new byte[3];
                    fileStream.Read(header, 0, 3);
                    // These are the gzip signature and compression-method bytes defined by the
                    // gzip format; a file shorter than three bytes leaves zeros in the buffer and
                    // fails the test.
                    if (header[0] == 31 && header[1] == 139 && header[2] == 8)
                    {
                        var sizeBuffer = new byte[4];
                        // The gzip trailer ends with the uncompressed length, so the size is read
                        // from the stream's last four bytes.
                        fileStream.Seek(-4, SeekOrigin.End);
                        fileStream.Read(sizeBuffer, 0, 4);
                        return BitConverter.ToUInt32(sizeBuffer, 0);
                    }
                    return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Decompresses each .gz file into the Log folder under its name without the extension,
        /// then zips the copies in batches through FilterAndZipFiles, mapping every copy back to
        /// its .gz original. A file that cannot be sized or decompressed is passed on as itself and
        /// zipped in compressed form.
        /// </summary>
        protected FilterAndZipResult CollectAndZipGZFiles(IEnumerable<FileInfo> filesToAdd, FilterAndZipOptions options)
        {
            DirectoryUtil.EnsureDirectoryExists(_logsTempPath);
            var collectFilesResult = new FilterAndZipResult(
                   new List<string>(),
                   new List<string>(),
                   new List<string>(),
                   new List<FileSystemInfo>(),
                   _configuration);
            // Copies are registered with keepFile false, so Delete between batches and disposal at
            // the end remove them from disk.
            using (var tempFileCollection = new TempFileCollection())
            {
                var unzippedFilesInfo = new List<OriginalAndTempFile>();
                long currentDataTotal = 0;
                foreach (var fileInfo in filesToAdd)
                {
                    try
                    {
                        // NOTE: We should not rely on gz header for file size as the value stored there is modulo 2^32, i.e. it can represent only file sizes less than 4 GB 
                        uint tempFileSize = GetGzOriginalFileSize(fileInfo);
                        // Zero covers both non-gzip content and read failures; throwing sends the
                        // file to the catch below, which queues the original .gz unchanged.
                        if (tempFileSize == 0)
                        {
                            throw new InvalidOperationException("Unknown file size");
                        }
                        // Example: a header value of 2147483648 (2 GB) exceeds 1073741824 (1 GB),
                        // so that file stays compressed instead of being expanded into the Log
                        // folder.
                        if (tempFileSize > SIZE_LIMIT_FOR_LOGS_TEMP_DIR)
                        {
                            throw new InvalidOperationException("File size limit exceeded");
                        }
                        using (FileStreamDataSource dataSource = new FileStreamDataSource(fileInfo))
                        {
                            // Example: logs/app.log.gz and other/app.log.gz both map to
                            // Log/app.log, which is why a name clash forces a flush below.
                            string unzippedFileName = Path.Combine(_logsTempPath, Path.GetFileNameWithoutExtension(fileInfo.Name));
                            // The pending batch is zipped and cleared before writing in two cases.
                            // The first is when this file's expected size would push the total
                            // past 1 GB and the batch is not empty. The second is when a copy
                            // already in the batch has the same name, compared case-insensitively,
                            // because File.Create would overwrite it. Example: 700 MB pending plus
                            // 400 MB gives 1100 MB, which is more than 1024 MB, so the 700 MB copy
                            // is zipped and deleted first.
                            if ((currentDataTotal + tempFileSize > SIZE_LIMIT_FOR_LOGS_TEMP_DIR && currentDataTotal > 0)
                                || unzippedFilesInfo.Any(item => string.Equals(item.TempFileSystemInfo.FullName, unzippedFileName, StringComparison.OrdinalIgnoreCase)))
                            {
                                collectFilesResult.Merge(FilterAndZipFiles(unzippedFilesInfo, options));
                                tempFileCollection.Delete();
                                unzippedFilesInfo.Clear();
                                currentDataTotal = 0;
                            }
                            using (FileStream destinationFile = File.Create(unzippedFileName))
                            using (var gzipStream = new GZipStream(dataSource.GetDataSource().GetSource(), CompressionMode.Decompress))
                            {
                                gzipStream.CopyTo(destinationFile);
                            }
                            // The copy takes the .gz file's creation, write and access times
                            // rather than the moment of decompression.
                            File.SetCreationTime(unzippedFileName, fileInfo.CreationTime);
                            File.SetLastWriteTime(unzippedFileName, fileInfo.LastWriteTime);
                            File.SetLastAccessTime(unzippedFileName, fileInfo.LastAccessTime);
                            var unzippedFile = new FileInfo(unzippedFileName);
                            tempFileCollection.AddFile(unzippedFile.FullName, keepFile: false);
                            // The running total uses the copy's real length, not the header value
                            // used in the checks above.
                            currentDataTotal += unzippedFile.Length;
                            unzippedFilesInfo.Add(new OriginalAndTempFile(fileInfo, unzippedFile));
                        }
                    }
                    catch (Exception exception)
                    {
                        // On any failure the original .gz is queued as both original and temp, so
                        // it is still zipped in compressed form with the current batch.
                        unzippedFilesInfo.Add(new OriginalAndTempFile(fileInfo));
                        Log.Error(exception, "Error unzipping file: {0}", fileInfo.FullName);
                    }
                }
                // The last batch must be zipped inside the using block, because disposal deletes
                // its temp copies.
                collectFilesResult.Merge(FilterAndZipFiles(unzippedFilesInfo, options));
            }

            return collectFilesResult;
        }

        /// <summary>
        /// With OldestCollectedFilesAgeDays set, a file passes when its last write is at most that
        /// many whole days ago. Example: with a limit of 3, a file written 3 days 20 hours ago
        /// gives Days = 3 and passes, while one written 4 days ago fails. A null limit accepts
        /// every file.
        /// </summary>
        protected virtual bool FileShouldBeProcessed(String filePath)
        {
            if (_configuration.OldestCollectedFilesAgeDays != null)
            {
                // TimeSpan.Days truncates toward zero, and a write time in the future gives a
                // negative count, which always passes.
                long daysOld = (DateTime.UtcNow - File.GetLastWriteTimeUtc(filePath)).Days;
                return daysOld <= _configuration.OldestCollectedFilesAgeDays;
            }
            return true;
        }

        // This is just a stub method for file collector. The behavior should be implemented in child classes.
        protected virtual void AddFileNameToProcessedHistory(String filePath)
        {
        }

        /// <summary>
        /// Overridable zip step; the base version passes PreserveDirectoryStructure from the
        /// configuration to Zipper and returns the files it reports as added.
        /// </summary>
        protected virtual ICollection<FileSystemInfo> ZipFromFlatListToFile(String zipFilePath, IEnumerable<FileSystemInfo> filesToAdd)
        {
            return Zipper.ZipFromFlatListToFile(zipFilePath, filesToAdd, keepFiles: false, useDirectoryStructure: _configuration.PreserveDirectoryStructure)
                .ToArray();
        }

        // Note: Due to uncertainty regarding file usage, this function should not be used for file type validation.
        public static Boolean CanCollectFile(String filePath, FileCollectionMode mode)
        {
            try
            {
                // Opens and immediately closes the file for reading with the sharing mode from
                // getFileShare. The open fails when another handle holds access that this sharing
                // mode does not allow, and any exception, including a missing file, yields false.
                using (new FileStream(filePath, FileMode.Open, FileAccess.Read, getFileShare(mode)))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                QUAREVIA.Framework.Core.Utility.Log.Debug(ex, "Failed to access file: {0}.", filePath);
                return false;
            }
        }

        /// <summary>
        /// Public entry for the same filtering, using the configured Mode and the default
        /// interpreter.
        /// </summary>
        public ICollection<String> GetMatchingFilesPaths(string fileLocationsAndMasks)
        {
            return getMatchingFilesPaths(fileLocationsAndMasks, _configuration.Mode);
        }

        private ICollection<String> getMatchingFilesPaths(
            String fileLocationsAndMasks, FileCollectionMode mode, MacroInterpreter interpreterOverride = null)
        {
            List<String> matchingFiles = new List<String>();

            // Macros in the masks are expanded by the override when one is given, otherwise by a
            // new CustExpMacroInterpreter.
            var interpreter = interpreterOverride ?? new CustExpMacroInterpreter();
            var filesResult = PathUtil.GetFilesByPathsWithMask(fileLocationsAndMasks, interpreter);

            foreach (String filePath in filesResult)
            {
                try
                {
                    // The age check runs first and short-circuits, so files rejected by age are
                    // not opened by the probe; an exception from either check drops only that
                    // file.
                    if (FileShouldBeProcessed(filePath) && CanCollectFile(filePath, mode))
                    {
                        matchingFiles.Add(filePath);
                    }
                }
                catch (Exception exception)
                {
                    Log.Debug(exception, "Failed to to determine whether the file should be collected: {0}.", filePath);
                }
            }
            return matchingFiles;
        }

        /// <summary>
        /// Walks the pairs, checks each temp copy's existence and size, and groups the files that
        /// pass into zips under the 50 MB batch threshold. Example: copies of 30, 30 and 10 MB are
        /// handled as follows. The first 30 MB file is added, then 30+30 = 60 &gt; 50 zips it
        /// alone. Next, 30+10 = 40 fits, and the final block zips those two, giving two archives.
        /// </summary>
        protected FilterAndZipResult FilterAndZipFiles(IEnumerable<OriginalAndTempFile> filesInfo, FilterAndZipOptions options)
        {
            // Both options act on the same original files after zipping, so combining them is
            // rejected before any work is done.
            if (options.HasFlag(FilterAndZipOptions.DeleteSourceFilesAfterZip) && options.HasFlag(FilterAndZipOptions.RenamePreparedSourceFilesAfterZip))
            {
                throw new ArgumentException("'DeleteSourceFilesAfterZip' and 'RenamePreparedSourceFilesAfterZip' options cannot be used together.", "options");
            }

            List<string> filesZippedResult = new List<string>();
            List<FileSystemInfo> zippedFilesInfoResult = new List<FileSystemInfo>();
            List<FileSystemInfo> filesToZipCurrentResult = new List<FileSystemInfo>();

            CaseInsensitiveStringSet skippedTooBigFiles = new CaseInsensitiveStringSet();
            long processedDataSize = 0;
            bool throwOnError = options.HasFlag(FilterAndZipOptions.ThrowExceptionOnError);
            bool addFileNamesToProcessedHistory = options.HasFlag(FilterAndZipOptions.AddFileNamesToProcessedHistory);

            // NOTE: This list is to hold original filepaths for failed files also.
            List<String> processedSourceFilesList = new List<String>();
            // Maps temp paths back to originals, case-insensitively, for history, deletion and
            // renaming; a temp path seen twice keeps the last original.
            var originalPathsByTempPath = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var originalTempPair in filesInfo)
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(originalTempPair.TempFileSystemInfo.FullName);
                    // The original is recorded before the existence and size checks, so missing
                    // and oversized files, and those failing later in this loop, still appear in
                    // the processed list.
                    processedSourceFilesList.Add(originalTempPair.OriginalFileSystemInfo.FullName);
                    originalPathsByTempPath[originalTempPair.TempFileSystemInfo.FullName] = originalTempPair.OriginalFileSystemInfo.FullName;
                    // With ThrowExceptionOnError, the FileNotFoundException is caught by this
                    // loop's own catch and surfaces wrapped in an InvalidOperationException;
                    // otherwise the file is skipped without logging.
                    if (!fileInfo.Exists)
                    {
                        if (throwOnError)
                        {
                            throw new FileNotFoundException("File not found.", fileInfo.FullName);
                        }

                        continue;
                    }
                    // A null MaximumFileSizeLimitBytes makes this lifted comparison false, so no
                    // file is skipped for size. An oversized file goes to the case-insensitive
                    // skipped set, and with AddFileNamesToProcessedHistory it goes into history
                    // although it is not zipped.
                    if (fileInfo.Length > _configuration.MaximumFileSizeLimitBytes)
                    {
                        skippedTooBigFiles.Add(originalTempPair.OriginalFileSystemInfo.FullName);
                        if (addFileNamesToProcessedHistory)
                        {
                            AddFileNameToProcessedHistory(originalTempPair.OriginalFileSystemInfo.FullName);
                        }
                        continue;
                    }
                    // The batch is flushed only when non-empty, so a lone file larger than 50 MB
                    // still starts, and fills, its own zip.
                    if (filesToZipCurrentResult.Count != 0 &&
                        processedDataSize + fileInfo.Length > SIZE_LIMIT_FOR_DATA_ELEMENT)
                    {
                        var zipResult = zipFiles(filesToZipCurrentResult, addFileNamesToProcessedHistory, originalPathsByTempPath);

                        if (!string.IsNullOrEmpty(zipResult.ZipFilePath))
                        {
                            filesZippedResult.Add(zipResult.ZipFilePath);
                            zippedFilesInfoResult.AddRange(zipResult.ZippedFiles);
                        }
                        filesToZipCurrentResult.Clear();
                        processedDataSize = 0;
                    }
                    filesToZipCurrentResult.Add(originalTempPair.TempFileSystemInfo);
                    processedDataSize += fileInfo.Length;
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "Failed to process files.");

                    if (throwOnError)
                    {
                        throw new InvalidOperationException("Failed to process files.", exception);
                    }
                }
            }

            // The remaining batch is zipped after the loop with the same error handling as the
            // in-loop flushes.
            if (filesToZipCurrentResult.Count != 0)
            {
                try
                {
                    var zipResult = zipFiles(filesToZipCurrentResult, addFileNamesToProcessedHistory, originalPathsByTempPath);

                    if (!string.IsNullOrEmpty(zipResult.ZipFilePath))
                    {
                        filesZippedResult.Add(zipResult.ZipFilePath);
                        zippedFilesInfoResult.AddRange(zipResult.ZippedFiles);
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "Failed to process files.");

                    if (throwOnError)
                    {
                        throw new InvalidOperationException("Failed to process files.", exception);
                    }
                }
            }

            // Deletion and renaming act on the originals of the files the zip step reported, so
            // skipped, missing or failed files stay in place; for decompressed copies this targets
            // the .gz source.
            if (options.HasFlag(FilterAndZipOptions.DeleteSourceFilesAfterZip))
            {
                DirectoryUtil.DeleteFilesSafe(zippedFilesInfoResult.Select(fsi => getOriginalPath(originalPathsByTempPath, fsi.FullName)));
            }

            if (options.HasFlag(FilterAndZipOptions.RenamePreparedSourceFilesAfterZip))
            {
                // Each rename logs its own failure, and with throwOnError the first failure stops
                // the remaining renames.
                zippedFilesInfoResult.ForEach(item => renamePreparedIntoProcessed(new FileInfo(getOriginalPath(originalPathsByTempPath, item.FullName)), throwOnError));
            }

            // The result carries the zip paths, every original path seen, the skipped oversized
            // paths, the files reported as zipped, and the configuration.
            return new FilterAndZipResult(filesZippedResult, processedSourceFilesList, skippedTooBigFiles.ToArray(), zippedFilesInfoResult, _configuration);
        }

        /// <summary>
        /// Replaces every "_prepared_" in the file name with "_processed_by_ce_" and moves the file
        /// within its directory; example: data_prepared_1.log becomes data_processed_by_ce_1.log.
        /// </summary>
        private static void renamePreparedIntoProcessed(FileSystemInfo fileSystemInfo, bool throwOnError)
        {
            try
            {
                var fileInfo = new FileInfo(fileSystemInfo.FullName);
                var directory = fileInfo.Directory.FullName;
                var newFileName = fileInfo.Name.Replace("_prepared_", "_processed_by_ce_");
                var newFileFullPath = Path.Combine(directory, newFileName);

                // FileInfo.MoveTo fails when the target exists, so an existing file under the new
                // name is removed first.
                if (File.Exists(newFileFullPath))
                {
                    // prepared file had an extra extension, now it's same
                    File.Delete(newFileFullPath);
                }

                fileInfo.MoveTo(newFileFullPath);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Failed to rename file {0}.", fileSystemInfo.FullName);

                // Without throwOnError the failure is only logged and the file keeps its name.
                if (throwOnError)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes one archive named by a new GUID into CollectedData, so each batch gets its own
        /// file name, then records in history the original path of each file reported as zipped
        /// when asked.
        /// </summary>
        private ZipResult zipFiles(ICollection<FileSystemInfo> filesToZipInfo, bool addFileNamesToProcessedHistory, IDictionary<string, string> originalPathsByTempPath)
        {
            // Both callers check Count before calling, so the batch is non-empty here.
            QUAREVIAUtils.VerifyArgument(!filesToZipInfo.IsEmpty(), "filePaths collection is empty.");
            DirectoryUtil.EnsureDirectoryExists(_currentPath);
            var zipFilePath = Path.Combine(_currentPath, String.Format("{0}.zip", Guid.NewGuid()));
            var zippedFilesInfo = ZipFromFlatListToFile(zipFilePath, filesToZipInfo);
            if (addFileNamesToProcessedHistory)
            {
                foreach (var file in zippedFilesInfo)
                {
                    AddFileNameToProcessedHistory(getOriginalPath(originalPathsByTempPath, file.FullName));
                }
            }
            return new ZipResult { ZipFilePath = zipFilePath, ZippedFiles = zippedFilesInfo };
        }

        /// <summary>
        /// The lookup is case-insensitive through the dictionary's comparer, and a path with no
        /// entry is returned unchanged.
        /// </summary>
        private static string getOriginalPath(IDictionary<string, string> originalPathsByTempPath, string path)
        {
            string originalPath;
            return originalPathsByTempPath.TryGetValue(path, out originalPath) ? originalPath : path;
        }

        /// <summary>
        /// Carries one archive's path and the files the zip step reported as added to it.
        /// </summary>
        private class ZipResult
        {
            public String ZipFilePath { get; set; }

            public IEnumerable<FileSystemInfo> ZippedFiles { get; set; }
        }

        /// <summary>
        /// Skipped-file text is computed only when at least one zip was produced; otherwise it is
        /// empty and GetDataItems adds no text item.
        /// </summary>
        protected static FileCollectionResult ComposeFileCollectionResult(FilterAndZipResult filterAndZipResult)
        {
            string skippedFilesInfo = filterAndZipResult.OutputZipFiles.IsEmpty()
                ? String.Empty
                : filterAndZipResult.GetSkippedSourceFilesInfo();

            return new FileCollectionResult(filterAndZipResult.OutputZipFiles, skippedFilesInfo, filterAndZipResult.ProcessedFiles);
        }

        /// <summary>
        /// CollectedWriteClosedFilesOnly lets others only read while the file is open;
        /// CollectOpenForWritingFiles also tolerates writers. Any other mode fails verification.
        /// </summary>
        private static FileShare getFileShare(FileCollectionMode mode)
        {
            switch (mode)
            {
                case FileCollectionMode.CollectedWriteClosedFilesOnly:
                    return FileShare.Read;
                case FileCollectionMode.CollectOpenForWritingFiles:
                    return FileShare.ReadWrite;
                default:
                    QUAREVIAUtils.Verify(false, "Unknow file collection mode: {0}.", mode);
                    return FileShare.None;
            }
        }
    }
}
