using System;

namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// A software version that provisioning offers, with the location its update is fetched from.
    /// Travels in web service results, so it keeps a parameterless constructor and settable
    /// properties.
    /// </summary>
    [Serializable]
    public class SoftwareVersionInfo
    {
        /// <summary>Gets or sets the version.</summary>
        public string SoftwareVersion { get; set; }

        /// <summary>Gets or sets the location of the update to this version.</summary>
        public string UpdateLocation { get; set; }
    }
}
