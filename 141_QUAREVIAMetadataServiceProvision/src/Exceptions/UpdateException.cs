/*
 * Declares the sealed UpdateException, a ProvisioningException subtype with only
 * message-forwarding constructors.
 */
using System;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.Service.Provisioning.Exceptions
{
    [Serializable]
    public sealed class UpdateException : ProvisioningException
    {
        /// <summary>
        /// Without arguments the exception carries a fixed generic update message.
        /// </summary>
        public UpdateException()
            : base("The updating exception is thrown.")
        {
        }

        public UpdateException(string message)
            : base(message)
        {
        }

        public UpdateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
