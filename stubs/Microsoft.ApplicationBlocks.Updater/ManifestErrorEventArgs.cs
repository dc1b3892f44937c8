// Stand-in for the Updater Application Block's ManifestErrorEventArgs
// (Microsoft.ApplicationBlocks.Updater).

using System;

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// A failure while downloading or activating a manifest.
    /// </summary>
    public class ManifestErrorEventArgs : ManifestEventArgs
    {
        internal ManifestErrorEventArgs(Manifest manifest, Exception exception)
            : base(manifest)
        {
            Exception = exception;
        }

        /// <summary>
        /// What went wrong.
        /// </summary>
        public Exception Exception { get; private set; }
    }
}
