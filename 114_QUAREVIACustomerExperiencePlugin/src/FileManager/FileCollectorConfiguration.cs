/*
 * Options that FileCollector reads; a null size cap or age limit turns that filter off, and Mode
 * picks the sharing used to probe files.
 */
using System;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
    public class FileCollectorConfiguration
    {
        public Int64? MaximumFileSizeLimitBytes { get; set; }

        public Nullable<UInt32> OldestCollectedFilesAgeDays { get; set; }

        public FileCollectionMode Mode { get; set; }

        public bool PreserveDirectoryStructure { get; set; }

        public bool UnzipGzFilesBeforeZip { get; set; }
    }
}
