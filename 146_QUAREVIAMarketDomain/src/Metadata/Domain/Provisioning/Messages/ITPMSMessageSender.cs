namespace QUAREVIA.Metadata.Domain.Provisioning.Messages
{
    /// <summary>
    /// Sends messages from provisioning to the ticker plant management servers.
    /// </summary>
    public interface ITPMSMessageSender
    {
    }
}
