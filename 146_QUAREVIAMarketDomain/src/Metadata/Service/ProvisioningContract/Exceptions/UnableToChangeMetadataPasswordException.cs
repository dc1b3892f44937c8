using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the metadata password can not be changed.
    /// </summary>
    [Serializable]
    public class UnableToChangeMetadataPasswordException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public UnableToChangeMetadataPasswordException()
            : base("Unable to change the metadata password.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public UnableToChangeMetadataPasswordException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected UnableToChangeMetadataPasswordException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
