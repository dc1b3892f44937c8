namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown by a PAC import when the PAC file fails its integrity check.
    /// </summary>
    [Serializable]
    public class PacIntegrityCheckException : Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public PacIntegrityCheckException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected PacIntegrityCheckException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
