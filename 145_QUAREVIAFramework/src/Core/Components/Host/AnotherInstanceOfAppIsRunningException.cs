namespace QUAREVIA.Framework.Core.Components.Host
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown by a host's start when another instance of the application already runs; the host
    /// then ends without running.
    /// </summary>
    [Serializable]
    public class AnotherInstanceOfAppIsRunningException : Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public AnotherInstanceOfAppIsRunningException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected AnotherInstanceOfAppIsRunningException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
