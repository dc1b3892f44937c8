using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a login session exists but is no longer active.
    /// </summary>
    [Serializable]
    public class SessionNotActiveException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public SessionNotActiveException()
            : base("The login session is not active.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SessionNotActiveException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SessionNotActiveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
