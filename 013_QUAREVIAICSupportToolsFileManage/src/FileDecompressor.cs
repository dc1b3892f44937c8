/*
 * Extracts from a zip archive only the entries under the folder that holds a given root file,
 * writing them into a target directory with that folder prefix removed. It first sums file sizes
 * for progress and finds the root folder, then walks the entries in archive order, checking pause
 * and stop before each one. Entries whose resolved path would fall outside the target are skipped,
 * and any extraction error is logged and rethrown. FileDecompressionParameters carries the archive
 * path, target directory and root file name, each required to be non-empty.
 */
using System;
using System.ComponentModel;
using System.IO;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using ICSharpCode.SharpZipLib.Zip;

namespace QUAREVIA.ICSupportTools.FileManager
{
    // The FileDecompressor class provides extract (.zip) capabilities.
    internal sealed class FileDecompressor : LongOperation
    {
        private const int DEF_WRITE_BUFFER_SIZE = 65536;

        public FileDecompressor(BackgroundWorker worker)
            : base(worker)
        {
        }

        public FileDecompressor(BackgroundWorker worker, Range<int> progressRange)
            : base(worker, progressRange)
        {
        }

        protected override void ExecuteInternal(
            object parameters,
            DoWorkEventArgs doWorkEventArgs)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(parameters, nameof(parameters));
            QUAREVIAUtils.VerifyArgument(
                typeof(FileDecompressionParameters).IsAssignableFrom(
                    parameters.GetType()),
                "parameters must be of '{0}' type.",
                typeof(FileDecompressionParameters));
            QUAREVIAUtils.VerifyArgumentNotNull(doWorkEventArgs, nameof(doWorkEventArgs));

            var decompressionParameters = (FileDecompressionParameters)parameters;

            // The archive stream and the zip reader stay open for the whole walk and are disposed
            // on normal end, cancellation or error.
            using (FileStream fileStream = File.OpenRead(decompressionParameters.ZipFilePath))
            using (var zipFile = new ZipFile(fileStream))
            {
                long totalFilesSize = getTotalFilesSize(zipFile);
                long totalBytesExtracted = 0;

                DirectoryUtil.EnsureDirectoryExists(decompressionParameters.TargetDirectory);

                string rootPath = getRootPath(decompressionParameters.RootFileName, zipFile);
                // An archive without the root file is rejected as wrong content.
                QUAREVIAUtils.VerifyNotNull(rootPath, "Incorrect backup file content.");

                foreach (ZipEntry zipEntry in zipFile)
                {
                    WaitWhilePaused();
                    if (IsStopRequested)
                    {
                        doWorkEventArgs.Cancel = true;
                        break;
                    }

                    try
                    {
                        string validPath;
                        // Example: with root path "Backup/Private/", entry
                        // "Backup/Private/sub/a.ini" becomes "sub/a.ini", while "Other/b.txt" is
                        // skipped.
                        if (zipEntry.Name.StartsWith(rootPath, StringComparison.InvariantCultureIgnoreCase))
                        {
                            validPath = zipEntry.Name.Substring(rootPath.Length);
                        }
                        else
                        {
                            // Extract only targeted files.
                            continue;
                        }

                        string targetFilePath = Path.Combine(decompressionParameters.TargetDirectory, validPath);
                        // Rejects names such as "../x" that resolve above the target once
                        // combined.
                        if (!isWithinDirectory(decompressionParameters.TargetDirectory, targetFilePath))
                        {
                            Log.Debug("Skipped zip file entry outside target directory: {0}.", zipEntry.Name);
                            continue;
                        }

                        if (zipEntry.IsDirectory)
                        {
                            Directory.CreateDirectory(targetFilePath);
                        }
                        else
                        {
                            // Parent folders are created on demand, so a file whose directory
                            // entry comes later or not at all still extracts.
                            var fileInfo = new FileInfo(targetFilePath);
                            if (!fileInfo.Directory.Exists)
                            {
                                fileInfo.Directory.Create();
                            }

                            using (FileStream fileStream1 = File.Create(fileInfo.FullName))
                            {
                                // Existing files are overwritten; the copy uses a 64 KiB buffer.
                                StreamUtil.Copy(zipFile.GetInputStream(zipEntry), fileStream1, DEF_WRITE_BUFFER_SIZE, zipEntry.Size);
                            }
                        }

                        WaitWhilePaused();
                    }
                    catch (Exception e)
                    {
                        // The error is rethrown, so one bad entry ends the whole extraction; the
                        // finally block still counts that entry's size.
                        Log.Debug(e, "Failed to extract zip file entry: {0}.", zipEntry.Name);
                        throw;
                    }
                    finally
                    {
                        // Also runs for skipped entries, because continue leaves through finally,
                        // so every entry's size is counted and the total reaches 100 at the end.
                        // For example, after 3 MB of a 12 MB total it reports 100 * 3 / 12 = 25.
                        // The zero-total check avoids division by zero.
                        if (!IsStopRequested && totalFilesSize != 0L)
                        {
                            totalBytesExtracted += zipEntry.Size;
                            int percent = (int)(100L * totalBytesExtracted / totalFilesSize);
                            OnProgress(percent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares full paths with trailing separators trimmed, ignoring case. The base itself
        /// counts as inside, and requiring a separator after the base keeps C:\Target2\x from
        /// passing as inside C:\Target.
        /// </summary>
        private static bool isWithinDirectory(string baseDirectory, string path)
        {
            string basePath = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(fullPath, basePath, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds the declared uncompressed sizes of file entries only; directory entries add
        /// nothing.
        /// </summary>
        private static long getTotalFilesSize(ZipFile zipFile)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(zipFile, nameof(zipFile));

            long totalFilesSize = 0;

            foreach (ZipEntry zipEntry in zipFile)
            {
                if (zipEntry.IsFile)
                {
                    totalFilesSize += zipEntry.Size;
                }
            }

            return totalFilesSize;
        }

        /// <summary>
        /// Returns the name prefix of the first entry whose file name matches rootFileName,
        /// ignoring case: "Backup/Private/" for "Backup/Private/root.sav". Returns null when no
        /// entry matches.
        /// </summary>
        private static string getRootPath(string rootFileName, ZipFile zipFile)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(rootFileName, nameof(rootFileName));
            QUAREVIAUtils.VerifyArgumentNotNull(zipFile, nameof(zipFile));

            foreach (ZipEntry zipEntry in zipFile)
            {
                if (StringComparer.InvariantCultureIgnoreCase.Equals(
                    Path.GetFileName(zipEntry.Name),
                    rootFileName))
                {
                    return zipEntry.Name.Substring(0, zipEntry.Name.Length - rootFileName.Length);
                }
            }

            return null;
        }
    }

    // The FileDecompressionParameters class contains the parameters required by
    // the FileDecompressor's ExecuteInternal method.
    internal sealed class FileDecompressionParameters
    {
        private readonly string _zipFilePath;
        private readonly string _targetDirectory;
        private readonly string _rootFileName;

        public FileDecompressionParameters(
            string zipFilePath,
            string targetDirectory,
            string rootFileName)
        {
            _zipFilePath = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(zipFilePath, nameof(zipFilePath));
            _targetDirectory = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(
                targetDirectory,
                nameof(targetDirectory));
            _rootFileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(rootFileName, nameof(rootFileName));
        }

        public string ZipFilePath => _zipFilePath;

        public string TargetDirectory => _targetDirectory;

        public string RootFileName => _rootFileName;

        public override string ToString()
        {
            return String.Format(
                "ZipFilePath:{0},TargetDirectory:{1},RootFileName:{2}",
                ZipFilePath,
                TargetDirectory,
                RootFileName);
        }
    }
}
