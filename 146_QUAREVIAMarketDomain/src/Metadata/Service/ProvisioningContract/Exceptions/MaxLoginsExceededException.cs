using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the user has reached the maximum number of concurrent logins.
    /// </summary>
    [Serializable]
    public class MaxLoginsExceededException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public MaxLoginsExceededException()
            : base("The maximum number of logins is exceeded.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public MaxLoginsExceededException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected MaxLoginsExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
