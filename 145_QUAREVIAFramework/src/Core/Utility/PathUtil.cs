/*
 * Turns a list of path patterns into the full paths of existing files. Each pattern first has its
 * environment variables and macros expanded, which can give several paths. A path with no wildcard
 * is just checked for existence. A path with a wildcard is split into folder segments: the plain
 * leading segments become a root folder, and collect walks down from there one segment per level.
 * Results keep first-seen order and are de-duplicated by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// File path patterns: environment variables (<c>%NAME%</c>), macros (<c>$(Section.Value)</c>,
    /// see <see cref="MacroInterpreter"/>) and masks, where <c>*</c> and <c>?</c> match within a
    /// name and a <c>**</c> folder matches any depth of folders (none included).
    /// </summary>
    public static class PathUtil
    {
        private static readonly char[] PATTERN_SEPARATORS = { ';', '\r', '\n' };
        private const string ANY_DEPTH = "**";
        private static readonly char[] WILDCARDS = { '*', '?' };
        private static readonly char[] FOLDER_SEPARATORS = { '\\', '/' };

        /// <summary>
        /// The existing files matched by <paramref name="pathsWithMasks"/>, a list of patterns separated
        /// by ';' or line breaks (114's defaults join them with new lines), each without duplicates
        /// (compared case-insensitively). Folders that cannot be read are skipped.
        /// </summary>
        public static string[] GetFilesByPathsWithMask(string pathsWithMasks, MacroInterpreter interpreter)
        {
            var result = new List<string>();
            // The same file can be reached through two patterns, or twice through one pattern with
            // several ** segments; this set keeps only its first occurrence.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(pathsWithMasks))
            {
                return result.ToArray();
            }

            // Split keeps empty entries, so "a;;b" or a "\r\n" line break yields blank patterns,
            // which the check below skips.
            foreach (string pattern in pathsWithMasks.Split(PATTERN_SEPARATORS))
            {
                if (pattern.Trim().Length == 0)
                {
                    continue;
                }

                foreach (string path in ExpandEnvironmentVariablesAndMacros(pattern.Trim(), interpreter))
                {
                    foreach (string file in getMatchingFiles(path))
                    {
                        if (seen.Add(file))
                        {
                            result.Add(file);
                        }
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The paths that <paramref name="path"/> stands for after expanding environment variables and
        /// macros; a macro with several values gives several paths, one without values gives none.
        /// </summary>
        public static string[] ExpandEnvironmentVariablesAndMacros(string path, MacroInterpreter interpreter)
        {
            if (path == null)
            {
                return new string[0];
            }

            // Environment variables are expanded before macros, so a %NAME% that appears inside a
            // macro value stays as it is.
            string expanded = Environment.ExpandEnvironmentVariables(path);
            return interpreter == null ? new[] { expanded } : interpreter.EvaluateAll(expanded);
        }

        /// <summary><paramref name="fileName"/> without the characters a file name cannot hold.</summary>
        public static string StripInvalidFileNameChars(string fileName)
        {
            if (fileName == null)
            {
                return null;
            }

            char[] invalid = Path.GetInvalidFileNameChars();
            var builder = new StringBuilder(fileName.Length);
            foreach (char character in fileName)
            {
                if (Array.IndexOf(invalid, character) < 0)
                {
                    builder.Append(character);
                }
            }
            return builder.ToString();
        }

        private static IEnumerable<string> getMatchingFiles(string path)
        {
            // A directory path gives nothing here, because File.Exists is false for folders.
            if (path.IndexOfAny(WILDCARDS) < 0)
            {
                if (File.Exists(path))
                {
                    yield return Path.GetFullPath(path);
                }
                yield break;
            }

            string[] segments = path.Split(FOLDER_SEPARATORS);
            int firstWildcard = 0;
            // This loop always stops, because the path holds a wildcard and neither separator is a
            // wildcard, so some segment contains it.
            while (segments[firstWildcard].IndexOfAny(WILDCARDS) < 0)
            {
                firstWildcard++;
            }

            // For "C:\Logs\**\*.log" the first wildcard is at index 2, so the root is "C:\Logs"
            // and the walk starts at "**".
            string root = string.Join(Path.DirectorySeparatorChar.ToString(), segments, 0, firstWildcard);
            if (firstWildcard == 0)
            {
                root = ".";
            }
            else if (root.Length == 0 || (root.Length == 2 && root[1] == ':'))
            {
                // An empty root means the path began with a separator, and "C:" alone would mean
                // the current folder of that drive; adding the separator makes both point at the
                // root folder.
                root += Path.DirectorySeparatorChar;
            }

            var files = new List<string>();
            collect(root, segments, firstWildcard, files);
            foreach (string file in files)
            {
                yield return Path.GetFullPath(file);
            }
        }

        private static void collect(string directory, string[] segments, int index, List<string> files)
        {
            try
            {
                if (!Directory.Exists(directory))
                {
                    return;
                }

                string segment = segments[index];
                bool isLast = index == segments.Length - 1;
                // A final "**" takes every file below this folder, at any depth.
                if (segment == ANY_DEPTH)
                {
                    if (isLast)
                    {
                        files.AddRange(DirectoryUtil.GetDirectoryFilesSafe(directory, SearchOption.AllDirectories));
                        return;
                    }

                    // "**" matching no folders is tried first, by going on with the next segment
                    // here. Each subfolder is then tried with the same index, so every level adds
                    // one more folder to what "**" covers.
                    collect(directory, segments, index + 1, files);
                    foreach (string subdirectory in Directory.GetDirectories(directory))
                    {
                        collect(subdirectory, segments, index, files);
                    }
                    return;
                }

                if (isLast)
                {
                    // The last segment is a file mask for Directory.GetFiles, for example "*.log".
                    files.AddRange(Directory.GetFiles(directory, segment));
                    return;
                }

                // A middle segment with a wildcard is matched against folder names only.
                foreach (string subdirectory in Directory.GetDirectories(directory, segment))
                {
                    collect(subdirectory, segments, index + 1, files);
                }
            }
            catch (Exception ex)
            {
                // Files found before the failure stay in the list; the unreadable folder and
                // anything below it are skipped.
                QUAREVIAUtils.RethrowIfFatal(ex);
                Log.Debug(ex, "[PathUtil] Cannot read directory {0}.", directory);
            }
        }
    }
}
