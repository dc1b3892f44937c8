using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Framework.Core.Utility.Shell
{
    /// <summary>A console program could not be run or did not finish successfully.</summary>
    [Serializable]
    public class ConsoleProcessException : Exception
    {
        /// <summary>Creates the exception.</summary>
        public ConsoleProcessException(string message)
            : base(message)
        {
        }

        /// <summary>Creates the exception with its cause.</summary>
        public ConsoleProcessException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>Deserializes the exception.</summary>
        protected ConsoleProcessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
