using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the new password equals the old one.
    /// </summary>
    [Serializable]
    public class NewPasswordNotActuallyNewException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public NewPasswordNotActuallyNewException()
            : base("The new password is the same as the old password.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public NewPasswordNotActuallyNewException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected NewPasswordNotActuallyNewException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
