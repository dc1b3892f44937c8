using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Thrown when a configuration XML kept by provisioning can not be read.
    /// </summary>
    [Serializable]
    public class ConfigurationXMLException : ProvisioningException
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public ConfigurationXMLException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates the exception with a message and the XML error that caused it.
        /// </summary>
        public ConfigurationXMLException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected ConfigurationXMLException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
