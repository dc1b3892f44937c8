using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a login session is already attached to a system.
    /// </summary>
    [Serializable]
    public class SessionAlreadyAttachedException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public SessionAlreadyAttachedException()
            : base("The login session is already attached.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SessionAlreadyAttachedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SessionAlreadyAttachedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
