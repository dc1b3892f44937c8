using System;
using System.Runtime.Serialization;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Exception that occures when problem with finding ZALLABEX "installation registry value" (or path) occurs.
    /// </summary>
    [Serializable]
    public class FindZallabexPathException : QUAREVIAException
    {
        #region Constructors
        /// <summary>
        /// Creates new instance of exception.
        /// </summary>
        public FindZallabexPathException()
            : base()
        {
        }

        /// <summary>
        /// Creates new instance of exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public FindZallabexPathException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates new instance of exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="inner">Inner exception.</param>
        public FindZallabexPathException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Creates new instance of exception.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        protected FindZallabexPathException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
