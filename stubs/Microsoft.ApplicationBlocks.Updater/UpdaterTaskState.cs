// Stand-in for the Updater Application Block's UpdaterTaskState (Microsoft.ApplicationBlocks.Updater).

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// Where an update task is.
    /// </summary>
    public enum UpdaterTaskState
    {
        /// <summary>The files are being downloaded.</summary>
        Downloading,

        /// <summary>The files are downloaded and wait for activation.</summary>
        Downloaded,

        /// <summary>The update is applied.</summary>
        Activated,

        /// <summary>The task was cancelled.</summary>
        Cancelled
    }
}
