// Stand-in for the Updater Application Block's UpdaterConfigurationView
// (Microsoft.ApplicationBlocks.Updater.Configuration): the updater settings held in the current
// Enterprise Library configuration context.

using Microsoft.Practices.EnterpriseLibrary.Configuration;

namespace Microsoft.ApplicationBlocks.Updater.Configuration
{
    /// <summary>
    /// A view of the updater configuration.
    /// </summary>
    public class UpdaterConfigurationView
    {
        internal const string SECTION_NAME = "updaterConfiguration";

        /// <summary>
        /// The settings of the application; the same object until the configuration context is
        /// disposed, so a change made through it is what the updater uses.
        /// </summary>
        public UpdaterSettings GetApplicationUpdaterSettings()
        {
            return ConfigurationManager.GetCurrentContext().GetSection(SECTION_NAME, () => new UpdaterSettings());
        }
    }
}
