using System;
using System.Collections.Generic;
using System.IO;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// File and directory operations. The <c>*Safe</c> methods never throw for IO or access
    /// errors: a failure is logged and the operation goes on with what it can reach.
    /// </summary>
    public static class DirectoryUtil
    {
        /// <summary>The search mask that matches every file.</summary>
        public const string AllFilesWildCard = "*";

        /// <summary>Creates <paramref name="path"/> (with its parents) unless it exists.</summary>
        public static void EnsureDirectoryExists(string path)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(path, "path");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>Deletes the file; returns false (and logs) when it cannot.</summary>
        public static bool TryDeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
                return true;
            }
            catch (Exception ex)
            {
                QUAREVIAUtils.RethrowIfFatal(ex);
                Log.Warn(ex, "[DirectoryUtil.TryDeleteFile] Failed to delete file {0}.", path);
                return false;
            }
        }

        /// <summary>Deletes the file if it exists; failures are logged.</summary>
        public static void DeleteFileSafe(string path)
        {
            TryDeleteFile(path);
        }

        /// <summary>Deletes each of the files; failures are logged.</summary>
        public static void DeleteFilesSafe(IEnumerable<string> paths)
        {
            if (paths == null)
            {
                return;
            }

            foreach (string path in paths)
            {
                TryDeleteFile(path);
            }
        }

        /// <summary>Deletes the directory with all its content; failures are logged.</summary>
        public static void DeleteDirectorySafe(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (Exception ex)
            {
                QUAREVIAUtils.RethrowIfFatal(ex);
                Log.Warn(ex, "[DirectoryUtil.DeleteDirectorySafe] Failed to delete directory {0}.", path);
            }
        }

        /// <summary>Deletes each of the directories with their content; failures are logged.</summary>
        public static void DeleteDirectoriesSafe(IEnumerable<string> paths)
        {
            if (paths == null)
            {
                return;
            }

            foreach (string path in paths)
            {
                DeleteDirectorySafe(path);
            }
        }

        /// <summary>Whether the directory has neither files nor subdirectories; a path that is no readable directory counts as empty.</summary>
        public static bool IsDirectoryEmptySafe(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    return true;
                }

                using (IEnumerator<string> entries = Directory.EnumerateFileSystemEntries(path).GetEnumerator())
                {
                    return !entries.MoveNext();
                }
            }
            catch (Exception ex)
            {
                QUAREVIAUtils.RethrowIfFatal(ex);
                Log.Debug(ex, "[DirectoryUtil.IsDirectoryEmptySafe] Cannot read directory {0}.", path);
                return true;
            }
        }

        /// <summary>All files of the directory (and, as asked, its subdirectories) that can be read.</summary>
        public static string[] GetDirectoryFilesSafe(string path, SearchOption searchOption)
        {
            return GetDirectoryFilesSafe(path, AllFilesWildCard, searchOption);
        }

        /// <summary>
        /// The files matching <paramref name="searchPattern"/> in the directory (and, as asked, its
        /// subdirectories); directories that cannot be read are skipped.
        /// </summary>
        public static string[] GetDirectoryFilesSafe(string path, string searchPattern, SearchOption searchOption)
        {
            var result = new List<string>();
            collectSafe(path, searchPattern, searchOption, result, true);
            return result.ToArray();
        }

        /// <summary>
        /// The subdirectories matching <paramref name="searchPattern"/> (and, as asked, theirs);
        /// directories that cannot be read are skipped.
        /// </summary>
        public static string[] GetDirectoriesSafe(string path, string searchPattern, SearchOption searchOption)
        {
            var result = new List<string>();
            collectSafe(path, searchPattern, searchOption, result, false);
            return result.ToArray();
        }

        /// <summary>
        /// Copies <paramref name="files"/>, which lie under <paramref name="sourcePath"/>, to the same
        /// relative places under <paramref name="targetPath"/>, replacing existing files.
        /// </summary>
        public static void CopyDirectoryContent(string sourcePath, string targetPath, IEnumerable<string> files)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(sourcePath, "sourcePath");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(targetPath, "targetPath");
            QUAREVIAUtils.VerifyArgumentNotNull(files, "files");

            EnsureDirectoryExists(targetPath);
            foreach (string file in files)
            {
                string target = Path.Combine(targetPath, GetRelativePath(file, sourcePath));
                EnsureDirectoryExists(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        /// <summary>
        /// Replaces the content of <paramref name="targetPath"/> with the content of
        /// <paramref name="sourcePath"/>, which is left empty. A missing source leaves the target empty.
        /// </summary>
        public static void MoveDirectoryContent(string sourcePath, string targetPath)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(sourcePath, "sourcePath");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(targetPath, "targetPath");

            if (Directory.Exists(targetPath))
            {
                Directory.Delete(targetPath, true);
            }
            Directory.CreateDirectory(targetPath);

            if (!Directory.Exists(sourcePath))
            {
                return;
            }

            foreach (string file in Directory.GetFiles(sourcePath))
            {
                File.Move(file, Path.Combine(targetPath, Path.GetFileName(file)));
            }
            foreach (string directory in Directory.GetDirectories(sourcePath))
            {
                Directory.Move(directory, Path.Combine(targetPath, Path.GetFileName(directory)));
            }
        }

        /// <summary>
        /// The path of <paramref name="fullPath"/> relative to <paramref name="rootPath"/>; a path
        /// outside the root is returned unchanged.
        /// </summary>
        public static string GetRelativePath(string fullPath, string rootPath)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(fullPath, "fullPath");
            QUAREVIAUtils.VerifyArgumentNotNull(rootPath, "rootPath");

            string root = rootPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (root.Length > 0
                && fullPath.Length > root.Length
                && fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                && (fullPath[root.Length] == Path.DirectorySeparatorChar || fullPath[root.Length] == Path.AltDirectorySeparatorChar))
            {
                return fullPath.Substring(root.Length + 1);
            }
            return fullPath;
        }

        private static void collectSafe(string path, string searchPattern, SearchOption searchOption, List<string> result, bool files)
        {
            string[] subdirectories;
            try
            {
                if (!Directory.Exists(path))
                {
                    return;
                }

                result.AddRange(files
                    ? Directory.GetFiles(path, searchPattern, SearchOption.TopDirectoryOnly)
                    : Directory.GetDirectories(path, searchPattern, SearchOption.TopDirectoryOnly));
                if (searchOption != SearchOption.AllDirectories)
                {
                    return;
                }
                subdirectories = Directory.GetDirectories(path);
            }
            catch (Exception ex)
            {
                QUAREVIAUtils.RethrowIfFatal(ex);
                Log.Debug(ex, "[DirectoryUtil] Cannot read directory {0}.", path);
                return;
            }

            foreach (string subdirectory in subdirectories)
            {
                collectSafe(subdirectory, searchPattern, searchOption, result, files);
            }
        }
    }
}
