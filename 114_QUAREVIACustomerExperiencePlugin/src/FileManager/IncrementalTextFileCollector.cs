/*
 * Adapts the generic file collector to text files: CollectAndZipFilesPartially wraps each
 * TextFileInfo in an OriginalAndTempFile and runs the base filter-and-zip pipeline. That
 * pipeline's zip step lands in the override here, which hands off to IncrementalTextFileZipper.
 */
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
    public class IncrementalTextFileCollector : FileCollector
    {
        public IncrementalTextFileCollector(FileCollectorConfiguration configuration)
            : base(configuration)
        {
        }

        protected override ICollection<System.IO.FileSystemInfo> ZipFromFlatListToFile(string zipFilePath, IEnumerable<System.IO.FileSystemInfo> filesToAdd)
        {
            // Cast is lazy, so an item that is not a TextFileInfo throws only when the zipper
            // enumerates it.
            var fileSystemInfos = filesToAdd.Cast<TextFileInfo>();
            return IncrementalTextFileZipper.ZipFromFlatListToFile(zipFilePath, fileSystemInfos, false, Configuration.PreserveDirectoryStructure).ToArray();
        }

        public FileCollectionResult CollectAndZipFilesPartially(IEnumerable<TextFileInfo> filesToZipInfo, FilterAndZipOptions options = FilterAndZipOptions.None)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(filesToZipInfo, "filesToZipInfo");
            return ComposeFileCollectionResult(FilterAndZipFiles(filesToZipInfo.Select(textFileInfo => new OriginalAndTempFile(textFileInfo)), options));
        }
    }
}
