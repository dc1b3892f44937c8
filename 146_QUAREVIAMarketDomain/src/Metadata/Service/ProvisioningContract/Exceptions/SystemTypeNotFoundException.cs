using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a system type code is not known.
    /// </summary>
    [Serializable]
    public class SystemTypeNotFoundException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public SystemTypeNotFoundException()
            : base("The system type was not found.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SystemTypeNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SystemTypeNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
