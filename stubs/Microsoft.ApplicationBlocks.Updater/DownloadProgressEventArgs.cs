// Stand-in for the Updater Application Block's DownloadProgressEventArgs
// (Microsoft.ApplicationBlocks.Updater).

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// How far the download of a manifest's files has got.
    /// </summary>
    public class DownloadProgressEventArgs : ManifestEventArgs
    {
        internal DownloadProgressEventArgs(Manifest manifest, long bytesTotal, long bytesTransferred,
            int filesTotal, int filesTransferred)
            : base(manifest)
        {
            BytesTotal = bytesTotal;
            BytesTransferred = bytesTransferred;
            FilesTotal = filesTotal;
            FilesTransferred = filesTransferred;
        }

        /// <summary>The size of all files, in bytes (0 while unknown).</summary>
        public long BytesTotal { get; private set; }

        /// <summary>The bytes downloaded so far.</summary>
        public long BytesTransferred { get; private set; }

        /// <summary>The number of files.</summary>
        public int FilesTotal { get; private set; }

        /// <summary>The files downloaded so far.</summary>
        public int FilesTransferred { get; private set; }
    }
}
