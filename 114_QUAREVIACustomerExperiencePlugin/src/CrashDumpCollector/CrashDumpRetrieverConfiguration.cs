/*
 * Adds one string setting, a file path, to the inherited file collector configuration.
 */
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Plugins.FileManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
    /// <summary>
    /// Crash dump retriever configuration.
    /// </summary>
    public class CrashDumpRetrieverConfiguration : FileCollectorConfiguration
    {
        #region Public Properties

        /// <summary>
        /// A plain auto-property with no check, so null or an empty string is stored as given.
        /// </summary>
        public string ProcessedCrashDumpsListFilePath { get; set; }

        #endregion
    }
}
