/*
 * Declares ConfigurationUpdateFailedException, a serializable ProvisioningException subtype that
 * adds no members, only constructors that pass their arguments to the base class.
 */
using System;
using System.Runtime.Serialization;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.Service.Provisioning.Exceptions
{
    /// <summary>
    /// Exception thrown when configuration file cannot be updated.
    /// </summary>
    [Serializable]
    public class ConfigurationUpdateFailedException : ProvisioningException
    {
		public ConfigurationUpdateFailedException(string message) :
			base(message)
		{
		}

        public ConfigurationUpdateFailedException(string message, Exception innerException) :
            base(message, innerException)
        {
        }

        /// <summary>
        /// Lets runtime deserialization rebuild the exception from SerializationInfo, which the
        /// [Serializable] marking relies on.
        /// </summary>
        protected ConfigurationUpdateFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
