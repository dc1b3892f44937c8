using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a login session is already detached from its system.
    /// </summary>
    [Serializable]
    public class SessionAlreadyDetachedException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public SessionAlreadyDetachedException()
            : base("The login session is already detached.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SessionAlreadyDetachedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SessionAlreadyDetachedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
