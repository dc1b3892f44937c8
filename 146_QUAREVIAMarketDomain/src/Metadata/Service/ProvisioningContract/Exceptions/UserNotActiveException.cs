using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the user is not active.
    /// </summary>
    [Serializable]
    public class UserNotActiveException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public UserNotActiveException()
            : base("The user is not active.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public UserNotActiveException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected UserNotActiveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
