namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// A batch task reported to provisioning.
    /// </summary>
    public interface IBatchTask
    {
    }
}
