namespace QUAREVIA.Metadata.Service.ProvisioningContract.Update
{
    /// <summary>
    /// Updates the client to a software version that provisioning offers.
    /// </summary>
    public interface IAutoUpdater
    {
    }
}
