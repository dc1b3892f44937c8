using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the user name or the password is not accepted.
    /// </summary>
    [Serializable]
    public class InvalidUserNameOrPasswordException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public InvalidUserNameOrPasswordException()
            : base("Invalid user name or password.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public InvalidUserNameOrPasswordException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected InvalidUserNameOrPasswordException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
