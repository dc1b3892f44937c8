/*
 * Zips text files with the base Zipper pipeline, changing only the per-file data source to
 * TextFileStreamDataSource.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
    public class IncrementalTextFileZipper : Zipper
    {
        public static new IEnumerable<TextFileInfo> ZipFromFlatListToFile(string zipFilePath,
            IEnumerable<TextFileInfo> filesToAdd, bool throwException, bool preserveDirectoryStructure)
        {
            // Runs on a new instance so that the base pipeline calls this type's
            // CreateFileStreamDataSource override.
            return new IncrementalTextFileZipper().ZipFromFlatListToFileInternal(zipFilePath, filesToAdd, throwException, preserveDirectoryStructure);
        }

        protected override FileStreamDataSource CreateFileStreamDataSource(System.IO.FileSystemInfo fileToAdd)
        {
            return new TextFileStreamDataSource(fileToAdd);
        }
    }
}
