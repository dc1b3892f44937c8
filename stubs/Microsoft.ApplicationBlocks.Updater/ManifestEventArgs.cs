// Stand-in for the Updater Application Block's ManifestEventArgs (Microsoft.ApplicationBlocks.Updater).

using System;

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// An updater event about a manifest.
    /// </summary>
    public class ManifestEventArgs : EventArgs
    {
        internal ManifestEventArgs(Manifest manifest)
        {
            Manifest = manifest;
        }

        /// <summary>
        /// The manifest.
        /// </summary>
        public Manifest Manifest { get; private set; }
    }
}
