using System;

namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// Base of event arguments that carry either a result or the exception that prevented it.
    /// Derived classes call <see cref="CheckValid"/> before handing out the result.
    /// </summary>
    public class MatrixEventArgs : EventArgs
    {
        private readonly Exception _exception;

        /// <summary>
        /// Creates arguments of a successful operation.
        /// </summary>
        protected MatrixEventArgs()
        {
        }

        /// <summary>
        /// Creates arguments of a failed operation.
        /// </summary>
        /// <param name="exception">Why the operation failed.</param>
        protected MatrixEventArgs(Exception exception)
        {
            _exception = exception;
        }

        /// <summary>
        /// Gets the exception of a failed operation; null on success.
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
        }

        /// <summary>
        /// Throws when the operation failed.
        /// </summary>
        /// <exception cref="ApplicationException">The operation failed; the cause is the inner exception.</exception>
        protected void CheckValid()
        {
            if (_exception != null)
                throw new ApplicationException("The operation failed: " + _exception.Message, _exception);
        }
    }
}
