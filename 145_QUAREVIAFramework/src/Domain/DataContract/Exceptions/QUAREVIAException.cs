using System;
using System.Runtime.Serialization;

namespace QUAREVIA.Framework.Domain.DataContract.Exceptions
{
    /// <summary>
    /// Base of the exceptions the components raise for their own errors.
    /// </summary>
    [Serializable]
    public class QUAREVIAException : Exception
    {
        /// <summary>
        /// Creates an exception with the default message.
        /// </summary>
        public QUAREVIAException()
        {
        }

        /// <summary>
        /// Creates an exception with the given message.
        /// </summary>
        public QUAREVIAException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates an exception with the given message and cause.
        /// </summary>
        public QUAREVIAException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds a serialized exception.
        /// </summary>
        protected QUAREVIAException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
