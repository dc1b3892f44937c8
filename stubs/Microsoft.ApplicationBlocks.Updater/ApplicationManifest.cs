// Stand-in for the Updater Application Block's ApplicationManifest
// (Microsoft.ApplicationBlocks.Updater): the part of a manifest that names the application the
// update is for.

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// The application an update is for.
    /// </summary>
    public class ApplicationManifest
    {
        internal ApplicationManifest(string applicationId, string location)
        {
            ApplicationId = applicationId;
            Location = location;
        }

        /// <summary>
        /// The folder of the application.
        /// </summary>
        public string Location { get; private set; }

        /// <summary>
        /// The id of the application.
        /// </summary>
        internal string ApplicationId { get; private set; }
    }
}
