namespace QUAREVIA.Framework.Core.MessageProcessorContract
{
    using System;

    using QUAREVIA.Framework.Core.UnicasterContract;

    /// <summary>
    /// Arguments of a step of a channel's failover.
    /// </summary>
    public class ChannelFailoverEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public ChannelFailoverEventArgs(UnicasterFailoverState failoverState)
        {
            FailoverState = failoverState;
        }

        /// <summary>The failover step.</summary>
        public UnicasterFailoverState FailoverState { get; private set; }
    }
}
