namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// Type code of an object in a cycling batch, as the provisioning database stores it. The
    /// codes are read by number from the database, so no names are declared here.
    /// </summary>
    public enum ObjectType
    {
    }
}
