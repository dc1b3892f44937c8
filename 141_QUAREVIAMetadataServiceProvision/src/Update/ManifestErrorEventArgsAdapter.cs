using System;
using QUAREVIA.Metadata.Service.ProvisioningContract.Update;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    /// <summary>
    /// Arguments of the updater's download and activation error events: the manifest and the
    /// exception that stopped it.
    /// </summary>
    public class ManifestErrorEventArgsAdapter : ManifestEventArgsAdapter
    {
        private readonly Exception _exception;

        /// <summary>
        /// Creates the arguments for the manifest that failed with the given exception.
        /// </summary>
        public ManifestErrorEventArgsAdapter(IMicrosoftUpdaterManifest manifest, Exception exception)
            : base(manifest)
        {
            _exception = exception;
        }

        /// <summary>
        /// Gets the exception of the failed step.
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
        }
    }
}
