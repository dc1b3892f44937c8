namespace QUAREVIA.Framework.Core.MessageProcessorContract
{
    using System;

    /// <summary>
    /// Arguments of the opening of a unicast channel.
    /// </summary>
    public class ChannelCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public ChannelCreatedEventArgs(IUnicastChannel unicastChannel)
        {
            UnicastChannel = unicastChannel;
        }

        /// <summary>The new channel.</summary>
        public IUnicastChannel UnicastChannel { get; private set; }
    }
}
