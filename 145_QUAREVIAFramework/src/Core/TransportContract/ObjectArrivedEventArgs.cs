namespace QUAREVIA.Framework.Core.TransportContract
{
    using System;

    /// <summary>
    /// A message object that arrived.
    /// </summary>
    public class ObjectArrivedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public ObjectArrivedEventArgs(object message)
        {
            Message = message;
        }

        /// <summary>The message.</summary>
        public object Message { get; private set; }
    }
}
