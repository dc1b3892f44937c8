using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a call needs a login session and there is none.
    /// </summary>
    [Serializable]
    public class AuthenticationRequiredException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public AuthenticationRequiredException()
            : base("Authentication is required.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public AuthenticationRequiredException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected AuthenticationRequiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
