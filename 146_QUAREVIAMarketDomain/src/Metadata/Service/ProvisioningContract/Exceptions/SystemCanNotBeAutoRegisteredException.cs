using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a system may not be registered automatically.
    /// </summary>
    [Serializable]
    public class SystemCanNotBeAutoRegisteredException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public SystemCanNotBeAutoRegisteredException()
            : base("The system can not be registered automatically.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SystemCanNotBeAutoRegisteredException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SystemCanNotBeAutoRegisteredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
