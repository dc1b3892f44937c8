using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the user is already logged in.
    /// </summary>
    [Serializable]
    public class AlreadyLoggedInException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public AlreadyLoggedInException()
            : base("The user is already logged in.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public AlreadyLoggedInException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected AlreadyLoggedInException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
