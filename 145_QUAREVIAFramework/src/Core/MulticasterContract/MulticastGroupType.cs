namespace QUAREVIA.Framework.Core.MulticasterContract
{
    /// <summary>
    /// Type of a multicast group (the provisioning's group type code).
    /// </summary>
    public enum MulticastGroupType
    {
    }
}
