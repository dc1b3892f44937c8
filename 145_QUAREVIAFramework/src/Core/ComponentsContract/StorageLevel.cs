namespace QUAREVIA.Framework.Core.ComponentsContract
{
    /// <summary>
    /// Level at which provisioned information is stored.
    /// </summary>
    public enum StorageLevel
    {
        /// <summary>Per system.</summary>
        System,

        /// <summary>Per system type.</summary>
        SystemType,

        /// <summary>Per version.</summary>
        Versioning,

        /// <summary>Per client.</summary>
        Client,

        /// <summary>Per user.</summary>
        User,

        /// <summary>Per user and system type.</summary>
        UserSystemType,

        /// <summary>Per individual system.</summary>
        PerSystem,

        /// <summary>Per user and system.</summary>
        PerUserAndSystem
    }
}
