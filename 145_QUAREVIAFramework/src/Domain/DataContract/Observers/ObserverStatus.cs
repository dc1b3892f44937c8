namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// Status of an observed data source. There are three statuses: <see cref="Pending"/>,
    /// <see cref="Available"/> and <see cref="Unavailable"/>; the other names are synonyms that
    /// the components use for them and have the same values.
    /// </summary>
    public enum ObserverStatus
    {
        /// <summary>
        /// The source is waiting for its first data.
        /// </summary>
        Pending = 0,

        /// <summary>
        /// The source has data.
        /// </summary>
        Available = 1,

        /// <summary>
        /// The source cannot provide data (request failed, released or not subscribed).
        /// </summary>
        Unavailable = 2,


        #region Synonyms of Pending

        /// <summary>Same as <see cref="Pending"/>.</summary>
        Initial = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        Requesting = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        NotReady = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        Undefined = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        Waiting = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        Preparing = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        Initializing = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        NotInitialized = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        NA = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        InProgress = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        DataExpected = Pending,
        /// <summary>Same as <see cref="Pending"/>.</summary>
        NotReceived = Pending,

        #endregion

        #region Synonyms of Available

        /// <summary>Same as <see cref="Available"/>.</summary>
        Ready = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        Ok = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        Active = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        Normal = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        Success = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        DataAvailable = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        Completed = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        ObservingData = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        Valid = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        Subscribed = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        InSync = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        Updated = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        HasData = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        DataReceived = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        InMemory = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        WithData = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        WorkCompleted = Available,
        /// <summary>Same as <see cref="Available"/>.</summary>
        Receiving = Available,

        #endregion

        #region Synonyms of Unavailable

        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        Failed = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        Error = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        Broken = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        DataUnavailable = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        Unavialbe = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        DataNotAvailable = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        Failure = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        Faulted = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        NotResponding = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        NoData = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        NotActive = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        Unsubscribed = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        Removed = Unavailable,
        /// <summary>Same as <see cref="Unavailable"/>.</summary>
        Stalled = Unavailable,

        #endregion
    }
}
