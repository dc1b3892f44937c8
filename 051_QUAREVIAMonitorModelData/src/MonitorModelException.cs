using System;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;

namespace QUAREVIA.Monitor.Model.Data
{
    /// <summary>
    /// The exception that is thrown when an error occurs in Monitor Model.
    /// </summary>
    public sealed class MonitorModelException : QUAREVIAException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorModelException"/> class with a specified error message.
        /// </summary>
        /// <param name="message"> The message that describes the error. </param>
        public MonitorModelException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorModelException"/> class with a specified error message and
        /// a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message"> The message that describes the error. </param>
        /// <param name="innerException"> The exception that is the cause of the current exception. </param>
        public MonitorModelException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
