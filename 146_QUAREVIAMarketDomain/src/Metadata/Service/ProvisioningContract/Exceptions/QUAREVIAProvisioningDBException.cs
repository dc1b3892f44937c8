using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a provisioning database call fails or returns an unexpected result.
    /// </summary>
    [Serializable]
    public class QUAREVIAProvisioningDBException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public QUAREVIAProvisioningDBException()
            : base("The provisioning database reported an error.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public QUAREVIAProvisioningDBException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected QUAREVIAProvisioningDBException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
