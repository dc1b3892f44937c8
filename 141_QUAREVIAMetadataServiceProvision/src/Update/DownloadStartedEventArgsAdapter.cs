using QUAREVIA.Metadata.Service.ProvisioningContract.Update;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    /// <summary>
    /// Arguments of the updater's download-started event.
    /// </summary>
    public class DownloadStartedEventArgsAdapter : ManifestEventArgsAdapter
    {
        /// <summary>
        /// Creates the arguments for the manifest whose download starts.
        /// </summary>
        public DownloadStartedEventArgsAdapter(IMicrosoftUpdaterManifest manifest)
            : base(manifest)
        {
        }
    }
}
