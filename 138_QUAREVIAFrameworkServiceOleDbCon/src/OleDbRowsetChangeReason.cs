namespace QUAREVIA.Framework.Service.OleDbConsumer
{
    /// <summary>
    /// Common enumeration lists possible reasons for data changing.
    /// </summary>
    public enum OleDbRowsetChangeReason
    {
        /// <summary>
        /// The reason for data changing isn't specified
        /// </summary>
        Unspecified,

        /// <summary>
        /// Specifies, that data is changed, because a rows are deleted (see OLEDB DBREASON_ROW_DELETE).
        /// </summary>
        RowDeleted,

        /// <summary>
        /// Specifies, that data is changed, because a new rows are inserted (see OLEDB DBREASON_ROW_INSERT, DBREASON_ROW_ASYNCHINSERT).
        /// </summary>
        RowInserted,

        /// <summary>
        /// Specifies, that data is changed, because a rows are updated (see OLEDB DBREASON_ROW_RELEASE, DBREASON_ROW_UPDATE, DBREASON_ROWSET_FETCHPOSITIONCHANGE, DBREASON_ROWSET_RELEASE).
        /// </summary>
        RowUpdated
    }
}
