namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// Status code of a retransmission request, written to the provisioning database by number.
    /// </summary>
    public enum RetransmissionStatusCode
    {
    }
}
