using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a user name is already taken.
    /// </summary>
    [Serializable]
    public class DuplicateUserNameException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public DuplicateUserNameException()
            : base("The user name already exists.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public DuplicateUserNameException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected DuplicateUserNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
