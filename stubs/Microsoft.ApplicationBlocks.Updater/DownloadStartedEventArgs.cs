// Stand-in for the Updater Application Block's DownloadStartedEventArgs
// (Microsoft.ApplicationBlocks.Updater).

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// The download of a manifest's files has started.
    /// </summary>
    public class DownloadStartedEventArgs : ManifestEventArgs
    {
        internal DownloadStartedEventArgs(Manifest manifest)
            : base(manifest)
        {
        }
    }
}
