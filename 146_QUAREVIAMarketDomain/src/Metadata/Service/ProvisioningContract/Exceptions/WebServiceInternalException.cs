using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when the provisioning web service fails internally.
    /// </summary>
    [Serializable]
    public class WebServiceInternalException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with its default message.
        /// </summary>
        public WebServiceInternalException()
            : base("The provisioning web service reported an internal error.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public WebServiceInternalException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected WebServiceInternalException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
