using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the user or system is not authorized for the request.
    /// </summary>
    [Serializable]
    public class NotAuthorizedException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public NotAuthorizedException()
            : base("Not authorized.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public NotAuthorizedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected NotAuthorizedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
