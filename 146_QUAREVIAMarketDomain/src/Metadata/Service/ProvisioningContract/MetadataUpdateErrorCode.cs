namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// Outcome of a metadata update sent through provisioning.
    /// </summary>
    public enum MetadataUpdateErrorCode
    {
        /// <summary>The update failed while it ran.</summary>
        MetadataRunningError = 0,

        /// <summary>The update carried bad data.</summary>
        MetadataBadData,

        /// <summary>The update lacked data it needs.</summary>
        MetadataNeedData,

        /// <summary>The provisioning database failed.</summary>
        QuareviaMetadataSystemProvisioningDatabaseException,
    }
}
