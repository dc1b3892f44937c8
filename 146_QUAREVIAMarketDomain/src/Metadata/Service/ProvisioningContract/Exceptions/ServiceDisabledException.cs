using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the provisioning service is disabled.
    /// </summary>
    [Serializable]
    public class ServiceDisabledException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public ServiceDisabledException()
            : base("The service is disabled.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public ServiceDisabledException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected ServiceDisabledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
