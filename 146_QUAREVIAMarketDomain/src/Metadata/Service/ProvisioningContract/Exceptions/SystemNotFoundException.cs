using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a system key is not known.
    /// </summary>
    [Serializable]
    public class SystemNotFoundException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public SystemNotFoundException()
            : base("The system was not found.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SystemNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates the exception for the given system key.
        /// </summary>
        public SystemNotFoundException(int systemKey)
            : base(string.Format("The system with key {0} was not found.", systemKey))
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SystemNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
