namespace QUAREVIA.Framework.Service.Queuing
{
    /// <summary>
    /// A request message.
    /// </summary>
    public interface IRequestMessage
    {
        /// <summary>
        /// Id of the message; responses refer to it.
        /// </summary>
        uint MessageId { get; }
    }
}
