using QUAREVIA.Metadata.Service.ProvisioningContract.Update;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    /// <summary>
    /// Arguments of the updater's activation-completed event: whether the activation succeeded and
    /// whether the application must restart to finish it.
    /// </summary>
    public class ActivationCompleteEventArgsAdapter : ManifestEventArgsAdapter
    {
        private readonly bool _success;
        private readonly bool _isRestartRequired;

        /// <summary>
        /// Creates the arguments for the activated manifest.
        /// </summary>
        public ActivationCompleteEventArgsAdapter(IMicrosoftUpdaterManifest manifest, bool success, bool isRestartRequired)
            : base(manifest)
        {
            _success = success;
            _isRestartRequired = isRestartRequired;
        }

        /// <summary>
        /// Gets whether the activation succeeded.
        /// </summary>
        public bool Success
        {
            get { return _success; }
        }

        /// <summary>
        /// Gets whether a restart is needed to finish the update.
        /// </summary>
        public bool IsRestartRequired
        {
            get { return _isRestartRequired; }
        }
    }
}
