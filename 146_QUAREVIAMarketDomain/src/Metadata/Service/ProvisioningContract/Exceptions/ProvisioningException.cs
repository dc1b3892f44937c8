using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Base of the exceptions of the provisioning service: a failed login, an unknown session,
    /// user, system or task, a database or update failure.
    /// </summary>
    [Serializable]
    public class ProvisioningException : Exception
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public ProvisioningException()
            : base("Provisioning error.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public ProvisioningException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates the exception with a message and the exception that caused it.
        /// </summary>
        public ProvisioningException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected ProvisioningException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
