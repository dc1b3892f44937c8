namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.WatchList
{
    /// <summary>
    /// Enumeration of all possible watch list commands.
    /// </summary>
    public enum WatchListCommand
    {
        /// <summary>
        /// Unknown command.
        /// </summary>
        Unknown,

        /// <summary>
        /// New watch list command.
        /// </summary>
        New,

        /// <summary>
        /// Rename watch list command.
        /// </summary>
        Rename,

        /// <summary>
        /// Edit watch list command.
        /// </summary>
        Edit,

        /// <summary>
        /// Delete watch list command.
        /// </summary>
        Delete,

        /// <summary>
        /// Active filters exclusively command.
        /// </summary>
        ActiveFiltersExclusively,

        /// <summary>
        /// Duplicate watch list command.
        /// </summary>
        Duplicate,
        /// <summary>Used by 143's FilteringParametersContextHolder.</summary>
        NewWatchList = 7,
        /// <summary>Used by 143's FilteringParametersContextHolder.</summary>
        DeleteWatchList = 8,
        /// <summary>Used by 143's FilteringParametersContextHolder.</summary>
        ActivateWatchList = 9,
        /// <summary>Used by 143's FilteringParametersContextHolder.</summary>
        CopyWatchList = 10,
        /// <summary>Used by 054's WatchListMenu as the menu's no-command value.</summary>
        Empty = Unknown,
        /// <summary>Used by 054's WatchListMenu.</summary>
        RenameWatchList = Rename,
        /// <summary>Used by 054's WatchListMenu.</summary>
        EditWatchList = Edit,
        /// <summary>Used by 054's WatchListMenu; its shortcut is Duplicate's.</summary>
        DuplicateWatchList = Duplicate,
        /// <summary>Used by 054's WatchListControl for the Delete key, handled as DeleteWatchList by 143.</summary>
        RemoveWatchList = DeleteWatchList,
        /// <summary>Used by 054's WatchListControl plus button, handled as NewWatchList by 143.</summary>
        AddWatchList = NewWatchList,
        /// <summary>Used by 054's WatchListControl when the selected lists change, handled as ActivateWatchList by 143.</summary>
        ChangeActiveWatchListItems = ActivateWatchList,
        /// <summary>Used by 054's WatchListControl, which opens the watch list dialog for it.</summary>
        AssignSelection = 11,
        /// <summary>Used by 054's WatchListControl, which opens the watch list dialog for it.</summary>
        Configure = 12
    }
}
