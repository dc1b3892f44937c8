namespace QUAREVIA.Metadata.Service.ProvisioningContract.Login
{
    /// <summary>
    /// Maps provisioned entities (users, system types, versions) to the login sessions that use
    /// them.
    /// </summary>
    public interface IEntityLoginSessionMapping
    {
    }
}
