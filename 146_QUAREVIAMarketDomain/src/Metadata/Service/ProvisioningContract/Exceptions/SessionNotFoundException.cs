using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a login session key is not known.
    /// </summary>
    [Serializable]
    public class SessionNotFoundException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public SessionNotFoundException()
            : base("The login session was not found.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SessionNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SessionNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
