// Stand-in for the Updater Application Block's settings of the application being updated
// (Microsoft.ApplicationBlocks.Updater.Configuration).

using System;
using System.IO;

namespace Microsoft.ApplicationBlocks.Updater.Configuration
{
    /// <summary>
    /// The updater settings of one application.
    /// </summary>
    public sealed class UpdaterSettings
    {
        /// <summary>
        /// The id of the application; only manifests for this application are taken. While it is
        /// empty, every manifest is.
        /// </summary>
        public string ApplicationId { get; set; }

        /// <summary>
        /// The folder under which each update's files are downloaded: the updater folder in the
        /// user's temporary folder.
        /// </summary>
        internal string BasePath => Path.Combine(Path.GetTempPath(), "ApplicationUpdater");
    }
}
