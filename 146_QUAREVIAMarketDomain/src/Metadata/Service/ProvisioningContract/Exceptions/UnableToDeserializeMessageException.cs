using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a received message can not be deserialized.
    /// </summary>
    [Serializable]
    public class UnableToDeserializeMessageException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public UnableToDeserializeMessageException()
            : base("Unable to deserialize the message.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public UnableToDeserializeMessageException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected UnableToDeserializeMessageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
