using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
    /// <summary>
    /// Encapsulates a result of collecting and zipping source files.
    /// </summary>
    public sealed class FilterAndZipResult
    {
        private readonly FileCollectorConfiguration _configuration;

        /// <summary>
        /// Creates a new instance of <see cref="FilterAndZipResult"/>.
        /// </summary>
        /// <param name="outputZipFiles">Collection of paths to output (zip) files.</param>
        /// <param name="sourceFiles">Collection of paths to source (collected) files.</param>
        /// <param name="skippedSourceFiles">Collection of paths to skipped source (collected) files.</param>
        /// <param name="processedFiles">Collection of collected source files info.</param>
        /// <param name="configuration">File collector configuration.</param>
        /// <exception cref="ArgumentNullException"><paramref name="outputZipFiles"/> is null.
        /// <para>-or-</para>
        /// <paramref name="sourceFiles"/> is null.
        /// <para>-or-</para>
        /// <paramref name="skippedSourceFiles"/> is null.
        /// <para>-or-</para>
        /// <paramref name="processedFiles"/> is null.
        /// <para>-or-</para>
        /// <paramref name="configuration"/> is null.
        /// </exception>
        public FilterAndZipResult(IList<string> outputZipFiles, IList<string> sourceFiles, IList<string> skippedSourceFiles, IList<FileSystemInfo> processedFiles, FileCollectorConfiguration configuration)
        {
            OutputZipFiles = QUAREVIAUtils.EnsureArgumentNotNull(outputZipFiles, "outputZipFiles");
            SourceFiles = QUAREVIAUtils.EnsureArgumentNotNull(sourceFiles, "sourceFiles");
            SkippedSourceFiles = QUAREVIAUtils.EnsureArgumentNotNull(skippedSourceFiles, "skippedSourceFiles");
            ProcessedFiles = QUAREVIAUtils.EnsureArgumentNotNull(processedFiles, "processedFiles");
            _configuration = QUAREVIAUtils.EnsureArgumentNotNull(configuration, "configuration");
        }

        /// <summary>
        /// Gets paths to output (zip) files.
        /// </summary>
        public IList<string> OutputZipFiles { get; private set; }

        /// <summary>
        /// Gets paths to source (collected) files.
        /// </summary>
        public IList<string> SourceFiles { get; private set; }

        /// <summary>
        /// Gets collected source files info.
        /// </summary>
        public IList<FileSystemInfo> ProcessedFiles { get; private set; }

        /// <summary>
        /// Gets paths to skipped source (collected) files.
        /// </summary>
        public IList<string> SkippedSourceFiles { get; private set; }

        /// <summary>
        /// Merges the specified collection result into the current instance.
        /// </summary>
        /// <param name="result">Collection result to be merged.</param>
        /// <exception cref="ArgumentNullException"><paramref name="result"/> is null.</exception>
        public void Merge(FilterAndZipResult result)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(result, "result");

            // OutputZipFiles
            List<string> list = new List<string>(OutputZipFiles);
            // Output zip paths are concatenated without deduplication, so merging the same result
            // twice lists each zip twice.
            list.AddRange(result.OutputZipFiles);
            OutputZipFiles = list;

            // SourceFiles
            CaseInsensitiveStringSet set = new CaseInsensitiveStringSet(SourceFiles);
            set.UnionWith(result.SourceFiles);
            SourceFiles = set.ToArray();

            // SkippedSourceFiles
            CaseInsensitiveStringSet skippedSourceFilesSet = new CaseInsensitiveStringSet(SkippedSourceFiles);
            skippedSourceFilesSet.UnionWith(result.SkippedSourceFiles);
            SkippedSourceFiles = skippedSourceFilesSet.ToArray();

            // ProcessedFiles
            var filesMap = new Dictionary<string, FileSystemInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var processedFileInfo in this.ProcessedFiles)
            {
                filesMap[processedFileInfo.FullName] = processedFileInfo;
            }
            foreach (var processedFileInfo in result.ProcessedFiles)
            {
                filesMap[processedFileInfo.FullName] = processedFileInfo;
            }
            this.ProcessedFiles = filesMap.Values.ToArray();

        }

        /// <summary>
        /// Gets skipped source files info.
        /// </summary>
        /// <returns>Skipped source files info.</returns>
        public string GetSkippedSourceFilesInfo()
        {
            // Returns null rather than an empty string when nothing was skipped, so callers must
            // test for null before appending.
            if (CollectionsUtil.IsEmpty(SkippedSourceFiles))
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            // Integer division truncates to whole megabytes, e.g. 1677721600 bytes prints as 1600,
            // and 1572863 bytes prints as 1.
            sb.AppendFormat("Files skipped due to size limit ({0} MByte(s)):", _configuration.MaximumFileSizeLimitBytes / 1024 / 1024).AppendLine();
            foreach (string file in SkippedSourceFiles)
            {
                sb.AppendLine(file);
            }
            return sb.ToString();
        }
    }
}
