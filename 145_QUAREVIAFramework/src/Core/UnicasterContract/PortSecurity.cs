namespace QUAREVIA.Framework.Core.UnicasterContract
{
    /// <summary>
    /// Security of a server channel's port (the provisioning's port security code).
    /// </summary>
    public enum PortSecurity
    {
    }
}
