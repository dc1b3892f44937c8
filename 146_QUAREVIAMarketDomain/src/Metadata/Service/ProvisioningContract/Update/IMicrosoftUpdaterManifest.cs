namespace QUAREVIA.Metadata.Service.ProvisioningContract.Update
{
    /// <summary>
    /// A manifest of the updater: one update found at an update location.
    /// </summary>
    public interface IMicrosoftUpdaterManifest
    {
        /// <summary>Gets or sets whether the update is to be applied.</summary>
        bool Apply { get; set; }
    }
}
