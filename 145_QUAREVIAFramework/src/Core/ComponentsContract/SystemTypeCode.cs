namespace QUAREVIA.Framework.Core.ComponentsContract
{
    /// <summary>
    /// Type of a system (server, feed, client...) in the network.
    /// </summary>
    public enum SystemTypeCode
    {
        /// <summary>Not defined.</summary>
        System_NotDefined = 0,

        /// <summary>Unspecified: any system that can handle the message.</summary>
        Unspecified,

        /// <summary>Unknown system.</summary>
        Unknown,

        /// <summary>Instrument metadata server.</summary>
        Ims,

        /// <summary>Account and authentication management server.</summary>
        AAMS,

        /// <summary>Any other system.</summary>
        OTHER
    }
}
