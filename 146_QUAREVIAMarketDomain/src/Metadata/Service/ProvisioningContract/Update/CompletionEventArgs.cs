using System;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Update
{
    /// <summary>
    /// End of a download or of an update: success, or the exception that ended it.
    /// </summary>
    [Serializable]
    public class CompletionEventArgs : EventArgs
    {
        private readonly bool _success;
        private readonly bool _isRestartRequired;
        private readonly Exception _exception;

        /// <summary>
        /// Creates the arguments of a successful end.
        /// </summary>
        public CompletionEventArgs()
            : this(true, false)
        {
        }

        /// <summary>
        /// Creates the arguments of an end caused by <paramref name="exception"/>.
        /// </summary>
        public CompletionEventArgs(Exception exception)
        {
            _success = false;
            _exception = exception;
        }

        /// <summary>
        /// Creates the arguments of an end with the given outcome.
        /// </summary>
        public CompletionEventArgs(bool success, bool isRestartRequired)
        {
            _success = success;
            _isRestartRequired = isRestartRequired;
        }

        /// <summary>Gets whether the download or update succeeded.</summary>
        public bool Success
        {
            get { return _success; }
        }

        /// <summary>Gets whether the client must restart to finish the update.</summary>
        public bool IsRestartRequired
        {
            get { return _isRestartRequired; }
        }

        /// <summary>Gets the exception that ended the download or update, if any.</summary>
        public Exception Exception
        {
            get { return _exception; }
        }

        /// <summary>Gets or sets whether the update was canceled after the download.</summary>
        public bool Canceled { get; set; }
    }
}
