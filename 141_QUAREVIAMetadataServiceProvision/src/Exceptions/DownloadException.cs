/*
 * Declares DownloadException, a serializable ProvisioningException subtype whose constructors only
 * forward their arguments to the base class.
 */
using System;
using System.Runtime.Serialization;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.Service.Provisioning.Exceptions
{
    [Serializable]
    public class DownloadException : ProvisioningException
    {
        /// <summary>
        /// Without arguments the exception carries a fixed generic download message.
        /// </summary>
        public DownloadException()
            :base("Download exception is thrown.")
        {
        }

        public DownloadException(string message)
            : base (message)
        {
        }

        public DownloadException(string message, Exception innerException)
            : base (message, innerException)
        {
        }

        /// <summary>
        /// Lets runtime deserialization rebuild the exception from SerializationInfo.
        /// </summary>
        protected DownloadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
