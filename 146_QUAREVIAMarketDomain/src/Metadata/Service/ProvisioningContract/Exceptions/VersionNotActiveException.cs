using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a software version is not active.
    /// </summary>
    [Serializable]
    public class VersionNotActiveException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public VersionNotActiveException()
            : base("The software version is not active.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public VersionNotActiveException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected VersionNotActiveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
