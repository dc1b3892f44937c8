using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Metadata.Domain.Provisioning
{
    /// <summary>
    /// Keys of the entities a login session belongs to: user, system, system type, the user's
    /// system type and, if the session runs a known software version, its versioning key. A value
    /// type, so a holder's field can be filled member by member.
    /// </summary>
    [Serializable]
    public struct ProvisioningEntityKeys
    {
        /// <summary>Gets or sets the user key.</summary>
        public int UserKey { get; set; }

        /// <summary>Gets or sets the system key.</summary>
        public int SystemKey { get; set; }

        /// <summary>Gets or sets the system type code.</summary>
        public int SystemType { get; set; }

        /// <summary>Gets or sets the key of the user's system type.</summary>
        public int UserSystemTypeKey { get; set; }

        /// <summary>Gets or sets the versioning key; empty when the version is not known.</summary>
        public NullableInt32 VersioningKey { get; set; }
    }
}
