namespace QUAREVIA.Framework.Service.FtpContract
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when an FTP operation fails.
    /// </summary>
    [Serializable]
    public class FtpException : Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public FtpException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected FtpException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
