using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Packs files into a zip archive. Each file is read through a
    /// <see cref="FileStreamDataSource"/>; a derived zipper can supply its own source (to pack only
    /// a part of a file, for example). A file that cannot be read is logged and left out, so the
    /// result lists the files that ended up in the archive.
    /// </summary>
    public class Zipper
    {
        /// <summary>
        /// Packs <paramref name="filesToAdd"/> into the archive <paramref name="zipFilePath"/> and
        /// returns the files packed. With <paramref name="keepFiles"/> the entries of an existing
        /// archive are kept and the files are added to them; otherwise the archive is created anew.
        /// With <paramref name="useDirectoryStructure"/> an entry keeps the file's folders (its path
        /// without the drive); otherwise it is the file name alone. A file whose entry name is taken
        /// already is left out.
        /// </summary>
        public static IEnumerable<FileSystemInfo> ZipFromFlatListToFile(string zipFilePath,
            IEnumerable<FileSystemInfo> filesToAdd, bool keepFiles, bool useDirectoryStructure)
        {
            return new Zipper().ZipFromFlatListToFileInternal(zipFilePath, filesToAdd, keepFiles, useDirectoryStructure);
        }

        /// <summary>Packs the files as <see cref="ZipFromFlatListToFile"/> describes, reading each through <see cref="CreateFileStreamDataSource"/>.</summary>
        protected List<T> ZipFromFlatListToFileInternal<T>(string zipFilePath, IEnumerable<T> filesToAdd,
            bool keepFiles, bool useDirectoryStructure) where T : FileSystemInfo
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(zipFilePath, "zipFilePath");
            QUAREVIAUtils.VerifyArgumentNotNull(filesToAdd, "filesToAdd");

            var zippedFiles = new List<T>();
            DirectoryUtil.EnsureDirectoryExists(Path.GetDirectoryName(Path.GetFullPath(zipFilePath)));
            FileMode mode = keepFiles && File.Exists(zipFilePath) ? FileMode.Open : FileMode.Create;
            using (var zipStream = new FileStream(zipFilePath, mode, FileAccess.ReadWrite))
            using (var archive = new ZipArchive(zipStream, mode == FileMode.Open ? ZipArchiveMode.Update : ZipArchiveMode.Create))
            {
                var entryNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                if (mode == FileMode.Open)
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        entryNames.Add(entry.FullName);
                    }
                }

                foreach (T file in filesToAdd)
                {
                    string entryName = useDirectoryStructure ? getPathWithoutRoot(file.FullName) : file.Name;
                    if (!entryNames.Add(entryName))
                    {
                        Log.Warn("[Zipper] {0} is left out: the archive {1} has an entry {2} already.", file.FullName, zipFilePath, entryName);
                        continue;
                    }

                    try
                    {
                        using (FileStreamDataSource dataSource = CreateFileStreamDataSource(file))
                        {
                            Stream source = dataSource.GetDataSource().GetSource();
                            ZipArchiveEntry entry = archive.CreateEntry(entryName, CompressionLevel.Optimal);
                            entry.LastWriteTime = file.LastWriteTime;
                            using (Stream target = entry.Open())
                            {
                                source.CopyTo(target);
                            }
                        }
                        zippedFiles.Add(file);
                    }
                    catch (Exception ex)
                    {
                        QUAREVIAUtils.RethrowIfFatal(ex);
                        Log.Error(ex, "[Zipper] Failed to add {0} to the archive {1}.", file.FullName, zipFilePath);
                    }
                }
            }
            return zippedFiles;
        }

        /// <summary>
        /// Extracts the zip archive read from <paramref name="zipStream"/> into
        /// <paramref name="targetDirectory"/> (created when needed), replacing existing files. With a
        /// <paramref name="fileFilter"/> (a regular expression) only the entries whose names match
        /// are extracted; null extracts all.
        /// </summary>
        public static void UnzipToDirectory(Stream zipStream, string targetDirectory, string fileFilter)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(zipStream, "zipStream");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(targetDirectory, "targetDirectory");

            DirectoryUtil.EnsureDirectoryExists(targetDirectory);
            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Read, true))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if (fileFilter != null && !Regex.IsMatch(entry.FullName, fileFilter))
                    {
                        continue;
                    }

                    string targetPath = Path.Combine(targetDirectory, entry.FullName.Replace('/', Path.DirectorySeparatorChar));
                    if (entry.FullName.EndsWith("/", StringComparison.Ordinal))
                    {
                        DirectoryUtil.EnsureDirectoryExists(targetPath);
                        continue;
                    }

                    DirectoryUtil.EnsureDirectoryExists(Path.GetDirectoryName(targetPath));
                    entry.ExtractToFile(targetPath, true);
                }
            }
        }

        /// <summary>The source that reads <paramref name="fileToAdd"/>.</summary>
        protected virtual FileStreamDataSource CreateFileStreamDataSource(FileSystemInfo fileToAdd)
        {
            return new FileStreamDataSource(fileToAdd);
        }

        private static string getPathWithoutRoot(string path)
        {
            string fullPath = Path.GetFullPath(path);
            return fullPath.Substring(Path.GetPathRoot(fullPath).Length).Replace('\\', '/');
        }

        /// <summary>
        /// Reads a file for packing: <see cref="GetSource"/> opens its stream (shared with writers of
        /// the file) on first use, <see cref="Dispose"/> closes it. A derived source can supply a
        /// different stream in <see cref="CreateStream"/>.
        /// </summary>
        public class FileStreamDataSource : IDisposable
        {
            private Stream _stream;

            /// <summary>Creates the source of <paramref name="file"/>.</summary>
            public FileStreamDataSource(FileSystemInfo file)
            {
                FileInfo = QUAREVIAUtils.EnsureArgumentNotNull(file, "file");
            }

            /// <summary>The file read.</summary>
            protected FileSystemInfo FileInfo { get; private set; }

            /// <summary>The data source of the file: this source.</summary>
            public FileStreamDataSource GetDataSource()
            {
                return this;
            }

            /// <summary>The stream of the file's data, opened on first use.</summary>
            public Stream GetSource()
            {
                return _stream ?? (_stream = CreateStream());
            }

            /// <summary>Closes the stream.</summary>
            public void Dispose()
            {
                if (_stream != null)
                {
                    _stream.Dispose();
                    _stream = null;
                }
            }

            /// <summary>Opens the file for reading, sharing it with its writers.</summary>
            protected virtual Stream CreateStream()
            {
                return new FileStream(FileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            }
        }
    }
}
