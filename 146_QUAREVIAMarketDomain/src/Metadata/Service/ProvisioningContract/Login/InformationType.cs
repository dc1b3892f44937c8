namespace QUAREVIA.Metadata.Service.ProvisioningContract.Login
{
    /// <summary>
    /// Kind of provisioned information. Provisioning keys are stored and read by these names, and
    /// the versioning stored procedures are named after them.
    /// </summary>
    public enum InformationType
    {
        /// <summary>The whole configuration document; the default for every other type.</summary>
        Document = 0,

        /// <summary>Information shared by all versions.</summary>
        Shared,

        /// <summary>Information of older clients.</summary>
        Legacy,

        /// <summary>Long period data.</summary>
        LongPeriodData,

        /// <summary>General information.</summary>
        General,
    }
}
