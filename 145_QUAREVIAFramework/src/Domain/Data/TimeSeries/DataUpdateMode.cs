namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// How a data subscription is updated. There are three modes: <see cref="None"/> (the data is
    /// requested once), <see cref="Always"/> (every change is notified) and <see cref="Appended"/>
    /// (new records are appended without notification); the other names are synonyms that the
    /// components use for them and have the same values.
    /// </summary>
    public enum DataUpdateMode
    {
        /// <summary>
        /// The data is requested once; no updates follow.
        /// </summary>
        None = 0,

        /// <summary>
        /// Every change is notified.
        /// </summary>
        Always = 1,

        /// <summary>
        /// New records are appended to the data without notification.
        /// </summary>
        Appended = 2,

        #region Synonyms of None

        /// <summary>Same as <see cref="None"/>.</summary>
        Disabled = None,
        /// <summary>Same as <see cref="None"/>.</summary>
        Writeonly = None,

        #endregion

        #region Synonyms of Always

        /// <summary>Same as <see cref="Always"/>.</summary>
        AlwaysDoubleWithInstantIndication = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        AutoLastOnly = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        BufferAndUpdate = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        Continuous = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        ContinuousWithSnapshot = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        CurrentValue = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        Default = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        Frequent = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        Immediately = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        Incremental = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        KeepLatestUpdate = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        OnChange = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        OnInterval = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        OnUnitsClosed = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        OnValueChanged = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        OneForEachChangedServerSideRecord = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        OneInUpdatePeriod = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        RealTime = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        Snapshot = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        Stream = Always,
        /// <summary>Same as <see cref="Always"/>.</summary>
        UPDATE_WITH_FORWARD_FILL = Always,

        #endregion
    }
}
