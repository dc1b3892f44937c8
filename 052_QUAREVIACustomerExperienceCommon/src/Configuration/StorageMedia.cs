using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    /// <summary>Defines storage media (physical storage units) for big metadata (i.e. raw binary data, etc.)</summary>
    public enum StorageMedia : byte
    {
        /// <summary>Big metadata is stored to file system accessed through I/O stream connection.</summary>
        AsFile = 1,

        /// <summary>Big metadata is stored into SQLite database as BLOB.</summary>
        InSQLite = 2
    }
}
