/*
 * Holds the result of one file collection: the zip archive paths produced, optional text about
 * skipped files, and the source files reported by the zip step. GetDataItems turns that result
 * into key/value pairs that all share one data element name. Each zip path becomes a
 * FileReference, and the skipped-file text is added as a plain string when it is present.
 * OriginalAndTempFile pairs a file with the copy that is actually zipped, which is either a
 * decompressed temp file or the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
    public class FileCollectionResult
    {
        public FileCollectionResult(
            IList<string> collectedFiles,
            string skippedFilesInfo,
            IList<FileSystemInfo> processedFiles)
        {
            // Only the zip list is null-checked; the skipped text and the source file list may be
            // null.
            ResultFiles = QUAREVIAUtils.EnsureArgumentNotNull(collectedFiles, "collectedFiles");
            SkippedFilesInfo = skippedFilesInfo;
            SourceFiles = processedFiles;
        }

        public IList<String> ResultFiles { get; private set; }
        public IList<FileSystemInfo> SourceFiles { get; private set;}
        public String SkippedFilesInfo { get; private set; }

        public IEnumerable<KeyValuePair<String, Object>> GetDataItems(string dataElementName)
        {
            // Example: two zips plus non-empty skipped text yield three pairs, all keyed by
            // dataElementName, with the two FileReference items first and the text last.
            List<KeyValuePair<string, object>> dataItems = ResultFiles
                                                .Select(collectedFile => new KeyValuePair<String, Object>(
                                                    dataElementName,
                                                    new FileReference(collectedFile))).ToList();
            if (!string.IsNullOrEmpty(SkippedFilesInfo))
            {
                dataItems.Add(new KeyValuePair<String, Object>(dataElementName, SkippedFilesInfo));
            }
            return dataItems;
        }
    }

    public class OriginalAndTempFile
    {
        public FileSystemInfo OriginalFileSystemInfo { get; private set; }
        public FileSystemInfo TempFileSystemInfo { get; private set; }
        /// <summary>
        /// Used when a file is zipped as it is, so the original and temp entries point to the same
        /// object.
        /// </summary>
        public OriginalAndTempFile(FileSystemInfo originalFileSystemInfo)
        {
            OriginalFileSystemInfo = originalFileSystemInfo;
            TempFileSystemInfo = originalFileSystemInfo;
        }

        public OriginalAndTempFile(FileSystemInfo originalFileSystemInfo, FileSystemInfo tempFileSystemInfo)
        {
            OriginalFileSystemInfo = originalFileSystemInfo;
            TempFileSystemInfo = tempFileSystemInfo;
        }
    }
}
