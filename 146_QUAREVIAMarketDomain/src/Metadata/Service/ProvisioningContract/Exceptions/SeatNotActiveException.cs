using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the user's seat is not active.
    /// </summary>
    [Serializable]
    public class SeatNotActiveException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public SeatNotActiveException()
            : base("The seat is not active.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SeatNotActiveException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SeatNotActiveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
