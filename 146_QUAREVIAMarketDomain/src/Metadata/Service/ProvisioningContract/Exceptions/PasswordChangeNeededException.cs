using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the password must be changed before the user may go on.
    /// </summary>
    [Serializable]
    public class PasswordChangeNeededException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public PasswordChangeNeededException()
            : base("The password must be changed.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public PasswordChangeNeededException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected PasswordChangeNeededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
