namespace QUAREVIA.Framework.Service.Queuing
{
    /// <summary>
    /// Handler of an arrived message of type <typeparamref name="TMessageType"/>.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="channelOrGroupId">Id of the channel or multicast group it came from.</param>
    public delegate void MessageArrivedHandler<TMessageType>(TMessageType message, int channelOrGroupId);
}
