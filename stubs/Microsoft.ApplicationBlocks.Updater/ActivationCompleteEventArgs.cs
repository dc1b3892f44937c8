// Stand-in for the Updater Application Block's ActivationCompleteEventArgs
// (Microsoft.ApplicationBlocks.Updater).

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// The activation of a manifest has ended.
    /// </summary>
    public class ActivationCompleteEventArgs : ManifestEventArgs
    {
        internal ActivationCompleteEventArgs(Manifest manifest, bool success)
            : base(manifest)
        {
            Success = success;
        }

        /// <summary>
        /// Whether every activation step succeeded.
        /// </summary>
        public bool Success { get; private set; }
    }
}
