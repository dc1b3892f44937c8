namespace QUAREVIA.Metadata.Service.Provisioning
{
    /// <summary>
    /// A login module that signs in to provisioning and starts the components of the configuration
    /// it gets.
    /// </summary>
    public interface IProvisioningLoginModule
    {
    }
}
