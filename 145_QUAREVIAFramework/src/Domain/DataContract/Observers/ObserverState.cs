namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// Immutable state of an observed data source: a status and a message that explains it.
    /// </summary>
    public sealed class ObserverState
    {
        private readonly ObserverStatus _status;
        private readonly string _message;

        /// <summary>
        /// Creates a state.
        /// </summary>
        /// <param name="status">Status of the source.</param>
        /// <param name="message">Text that explains the status.</param>
        public ObserverState(ObserverStatus status, string message)
        {
            _status = status;
            _message = message ?? string.Empty;
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        public ObserverStatus Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Returns the status and the message, for logs.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1})", _status, _message);
        }
    }
}
