namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// State of the value request of an output. There are five states: <see cref="NotSubscribed"/>,
    /// <see cref="InProgress"/>, <see cref="Success"/>, <see cref="Error"/> and
    /// <see cref="FailedAccessDenied"/>; the other names are synonyms that the components use for
    /// them and have the same values.
    /// </summary>
    public enum ValueRequestState
    {
        /// <summary>No value is requested: the output is not subscribed, or was released.</summary>
        NotSubscribed = 0,

        /// <summary>The value is requested and has not arrived yet.</summary>
        InProgress = 1,

        /// <summary>The request is complete and the value is there.</summary>
        Success = 2,

        /// <summary>The request failed.</summary>
        Error = 3,

        /// <summary>The request was refused for lack of access rights.</summary>
        FailedAccessDenied = 4,

        #region Synonyms of NotSubscribed

        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        None = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        Undefined = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        NotRequested = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        NoValue = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        Unsubscribed = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        NotStarted = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        Initial = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        New = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        Waiting = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        Closed = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        Dead = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        Disabled = NotSubscribed,
        /// <summary>Same as <see cref="NotSubscribed"/>.</summary>
        NotAvailable = NotSubscribed,

        #endregion

        #region Synonyms of InProgress

        /// <summary>Same as <see cref="InProgress"/>.</summary>
        Pending = InProgress,
        /// <summary>Same as <see cref="InProgress"/>.</summary>
        STATE_IN_PROGRESS = InProgress,

        #endregion

        #region Synonyms of Success

        /// <summary>Same as <see cref="Success"/>.</summary>
        Successful = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        HaveValue = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        HasValue = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        ValueAvailable = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        DataReceived = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        Received = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        Fetched = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        Ok = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        Valid = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        Ready = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        Complete = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        Clean = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        STATE_DONE = Success,
        /// <summary>Same as <see cref="Success"/>.</summary>
        ProductingData = Success,
        /// <summary>Same as <see cref="Success"/> (a value held locally, with no request).</summary>
        NoData = Success,

        #endregion

        #region Synonyms of Error

        /// <summary>Same as <see cref="Error"/>.</summary>
        InError = Error,
        /// <summary>Same as <see cref="Error"/>.</summary>
        Invalid = Error,
        /// <summary>Same as <see cref="Error"/>.</summary>
        NoDataReceived = Error,

        #endregion

        #region Synonyms of FailedAccessDenied

        /// <summary>Same as <see cref="FailedAccessDenied"/>.</summary>
        Denied = FailedAccessDenied,

        #endregion
    }
}
