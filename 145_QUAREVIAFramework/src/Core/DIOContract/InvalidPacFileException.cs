namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown by a PAC import when the file is not a valid PAC file.
    /// </summary>
    [Serializable]
    public class InvalidPacFileException : Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public InvalidPacFileException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected InvalidPacFileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
