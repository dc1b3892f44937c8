using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a password has been used the maximum number of times allowed.
    /// </summary>
    [Serializable]
    public class PasswordUsedMaximumTimesAllowedException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public PasswordUsedMaximumTimesAllowedException()
            : base("The password has been used the maximum number of times allowed.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public PasswordUsedMaximumTimesAllowedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected PasswordUsedMaximumTimesAllowedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
