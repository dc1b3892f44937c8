using System;
using QUAREVIA.Metadata.Service.ProvisioningContract.Update;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    /// <summary>
    /// Arguments of an updater event about one manifest (download completed, activation started),
    /// in place of the updater library's own arguments.
    /// </summary>
    public class ManifestEventArgsAdapter : EventArgs
    {
        private readonly IMicrosoftUpdaterManifest _manifest;

        /// <summary>
        /// Creates the arguments for the given manifest.
        /// </summary>
        public ManifestEventArgsAdapter(IMicrosoftUpdaterManifest manifest)
        {
            _manifest = manifest;
        }

        /// <summary>
        /// Gets the manifest the event is about.
        /// </summary>
        public IMicrosoftUpdaterManifest Manifest
        {
            get { return _manifest; }
        }
    }
}
