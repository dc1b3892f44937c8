using System;
using QUAREVIA.Framework.Core.Utility;


namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
    /// <summary>
    /// <see cref="EventArgs"/> class for holding recordset changes details.
    /// </summary>
    internal sealed class RecordsetChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordsetChangedEventArgs"/> class.
        /// </summary>
        /// <param name="changeReason">The <see cref="RecordsetChangeReason"/> object to hold changes details.</param>
        public RecordsetChangedEventArgs(RecordsetChangeReason changeReason)
        {
            // The success constructor leaves ErrorMessage null; the error one leaves ChangeReason
            // at its default, so read IsSucceeded first.
            IsSucceeded = true;
            ChangeReason = changeReason;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordsetChangedEventArgs"/> class.
        /// </summary>
        /// <param name="errorMessage">The message describing error occurred during changes.</param>
        public RecordsetChangedEventArgs(string errorMessage)
        {
            // A failure must carry a non-empty message.
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(errorMessage, "errorMessage");

            IsSucceeded = false;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets a value indicating whether request execution succeeded.
        /// </summary>
        /// <value>Value indicating whether request execution succeeded.</value>
        public bool IsSucceeded { get; private set; }

        /// <summary>
        /// Gets a value indicating what change occurred.
        /// </summary>
        /// <value>Value indicating what change occurred.</value>
        public RecordsetChangeReason ChangeReason { get; private set; }

        /// <summary>
        /// Gets a message indicating the request execution failure.
        /// </summary>
        /// <value>The message indicating the request execution failure.</value>
        public string? ErrorMessage { get; private set; }
    }
}
