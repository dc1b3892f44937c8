using QUAREVIA.Metadata.Service.ProvisioningContract.Update;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    /// <summary>
    /// Arguments of the updater's download-progress event: bytes and files done so far, of the
    /// totals.
    /// </summary>
    public class DownloadProgressEventArgsAdapter : ManifestEventArgsAdapter
    {
        private readonly long _bytesTotal;
        private readonly long _bytesTransferred;
        private readonly int _filesTotal;
        private readonly int _filesTransferred;

        /// <summary>
        /// Creates the arguments for the manifest being downloaded.
        /// </summary>
        public DownloadProgressEventArgsAdapter(long bytesTotal, long bytesTransferred, int filesTotal,
            int filesTransferred, IMicrosoftUpdaterManifest manifest)
            : base(manifest)
        {
            _bytesTotal = bytesTotal;
            _bytesTransferred = bytesTransferred;
            _filesTotal = filesTotal;
            _filesTransferred = filesTransferred;
        }

        /// <summary>Gets the number of bytes to download.</summary>
        public long BytesTotal
        {
            get { return _bytesTotal; }
        }

        /// <summary>Gets the number of bytes downloaded so far.</summary>
        public long BytesTransferred
        {
            get { return _bytesTransferred; }
        }

        /// <summary>Gets the number of files to download.</summary>
        public int FilesTotal
        {
            get { return _filesTotal; }
        }

        /// <summary>Gets the number of files downloaded so far.</summary>
        public int FilesTransferred
        {
            get { return _filesTransferred; }
        }
    }
}
