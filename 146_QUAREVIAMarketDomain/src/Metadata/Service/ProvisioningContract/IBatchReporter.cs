namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// Service that reports batch tasks to provisioning; handed to components as an external
    /// component.
    /// </summary>
    public interface IBatchReporter
    {
    }
}
