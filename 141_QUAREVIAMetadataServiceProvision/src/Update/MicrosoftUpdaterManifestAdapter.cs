/*
 * Wraps one updater block Manifest behind IMicrosoftUpdaterManifest. Apply reads and writes pass
 * straight to the wrapped manifest, so marking the adapter marks the block manifest itself, as
 * MicrosoftAutoUpdater.Download relies on.
 */
using QUAREVIA.Metadata.Service.ProvisioningContract.Update;
using Microsoft.ApplicationBlocks.Updater;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    internal sealed class MicrosoftUpdaterManifestAdapter : IMicrosoftUpdaterManifest
    {
        private Manifest _manifest;

        public MicrosoftUpdaterManifestAdapter(Manifest manifest)
        {
            _manifest = manifest;
        }

        public Manifest Manifest
        {
            get { return _manifest; }
        }

        public bool Apply
        {
            get { return _manifest.Apply; }
            set { _manifest.Apply = value; }
        }
    }
}
