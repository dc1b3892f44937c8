namespace QUAREVIA.Framework.Core.ComponentsContract
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when a component configuration cannot be read or a configured component cannot be
    /// created.
    /// </summary>
    [Serializable]
    public class ComponentConfigurationException : Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public ComponentConfigurationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates the exception with a message and the exception that caused it.
        /// </summary>
        public ComponentConfigurationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected ComponentConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
