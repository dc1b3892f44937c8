using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when no location is set for a software version.
    /// </summary>
    [Serializable]
    public class SoftwareLocationNotSpecifiedException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public SoftwareLocationNotSpecifiedException()
            : base("The software location is not specified.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public SoftwareLocationNotSpecifiedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected SoftwareLocationNotSpecifiedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
