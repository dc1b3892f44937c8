/*
 * Holds the one shared ProvisioningManager, created when this class is initialized.
 */
namespace QUAREVIA.Metadata.Service.Provisioning
{
    public static class ProvisioningManagerSingleton
    {
        public static readonly ProvisioningManager Instance = new ProvisioningManager();
    }
}
