using System;
using System.Runtime.Serialization;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// The type adds no fields, so the protected serialization constructor restores everything
    /// through the base class. exportPac throws it with the data source's error message.
    /// </summary>
    [Serializable]
    internal class PacExportException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PacExportException"/> class.
        /// </summary>
        public PacExportException()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PacExportException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public PacExportException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PacExportException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public PacExportException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PacExportException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="info"/> is null.</exception>
        /// <exception cref="SerializationException">
        ///   The class name is null or <see cref="P:System.Exception.HResult"/> is zero (0).</exception>
        protected PacExportException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
