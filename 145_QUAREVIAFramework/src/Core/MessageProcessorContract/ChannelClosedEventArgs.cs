namespace QUAREVIA.Framework.Core.MessageProcessorContract
{
    using System;

    /// <summary>
    /// Arguments of the closing of a unicast channel.
    /// </summary>
    public class ChannelClosedEventArgs : EventArgs
    {
    }
}
