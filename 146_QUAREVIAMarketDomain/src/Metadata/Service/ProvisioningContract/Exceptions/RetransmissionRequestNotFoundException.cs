using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a retransmission request key is not known.
    /// </summary>
    [Serializable]
    public class RetransmissionRequestNotFoundException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public RetransmissionRequestNotFoundException()
            : base("The retransmission request was not found.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public RetransmissionRequestNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected RetransmissionRequestNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
