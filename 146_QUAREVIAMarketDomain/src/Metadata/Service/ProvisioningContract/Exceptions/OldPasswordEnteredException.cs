using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a previously used password is entered as the new one.
    /// </summary>
    [Serializable]
    public class OldPasswordEnteredException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public OldPasswordEnteredException()
            : base("This password was used before.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public OldPasswordEnteredException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected OldPasswordEnteredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
