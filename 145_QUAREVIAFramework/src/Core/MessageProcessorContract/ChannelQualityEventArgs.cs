namespace QUAREVIA.Framework.Core.MessageProcessorContract
{
    using System;

    /// <summary>
    /// Arguments of a change of a channel's connection quality.
    /// </summary>
    public class ChannelQualityEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public ChannelQualityEventArgs(IUnicastChannel channel)
        {
            Channel = channel;
        }

        /// <summary>The channel.</summary>
        public IUnicastChannel Channel { get; private set; }
    }
}
