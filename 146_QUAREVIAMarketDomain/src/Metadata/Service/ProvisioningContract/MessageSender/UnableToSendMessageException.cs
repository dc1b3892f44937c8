using System;
using System.Runtime.Serialization;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.MessageSender
{
    /// <summary>
    /// Thrown when a provisioning message can not be sent to its target system.
    /// </summary>
    [Serializable]
    public class UnableToSendMessageException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public UnableToSendMessageException()
            : base("Unable to send the message.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public UnableToSendMessageException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected UnableToSendMessageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
