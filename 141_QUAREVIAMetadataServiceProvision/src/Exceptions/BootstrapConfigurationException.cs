using System;
using System.Configuration;
using System.Runtime.Serialization;

namespace QUAREVIA.Metadata.Service.Provisioning.Exceptions
{
	/// <summary>
	/// Exception thrown when 'bootstrapper.settings' section is not found.
	/// </summary>
	[Serializable]
	public class BootstrapConfigurationException : ConfigurationErrorsException
	{
		/// <summary>
		/// Thrown both when the section is missing and when the configured provisioning type cannot
		/// be loaded or created.
		/// </summary>
		public BootstrapConfigurationException(string message) :
			base(message)
		{
		}

        /// <summary>
        /// Keeps the underlying failure as the inner exception.
        /// </summary>
        public BootstrapConfigurationException(string message, Exception innerException) :
            base(message, innerException)
        {
        }

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="info">Serialized information about an  exception.</param>
		/// <param name="context">Serialized context information about the exception.</param>
		protected BootstrapConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
