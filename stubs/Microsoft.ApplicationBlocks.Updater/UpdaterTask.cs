// Stand-in for the Updater Application Block's UpdaterTask (Microsoft.ApplicationBlocks.Updater): the
// download and activation of one manifest.

using System;

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// An update task.
    /// </summary>
    public class UpdaterTask
    {
        internal UpdaterTask(Manifest manifest, string downloadFilesBase)
        {
            TaskId = Guid.NewGuid();
            Manifest = manifest;
            DownloadFilesBase = downloadFilesBase;
            State = UpdaterTaskState.Downloading;
        }

        /// <summary>
        /// The id of the task.
        /// </summary>
        public Guid TaskId { get; private set; }

        /// <summary>
        /// The manifest being applied.
        /// </summary>
        public Manifest Manifest { get; private set; }

        /// <summary>
        /// The folder the manifest's files are downloaded to.
        /// </summary>
        public string DownloadFilesBase { get; private set; }

        /// <summary>
        /// Where the task is.
        /// </summary>
        public UpdaterTaskState State { get; set; }
    }
}
