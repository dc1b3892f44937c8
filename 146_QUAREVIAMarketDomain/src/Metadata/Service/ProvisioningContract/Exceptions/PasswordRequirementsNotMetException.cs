using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a new password does not meet the password requirements.
    /// </summary>
    [Serializable]
    public class PasswordRequirementsNotMetException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public PasswordRequirementsNotMetException()
            : base("The password does not meet the password requirements.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public PasswordRequirementsNotMetException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected PasswordRequirementsNotMetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
