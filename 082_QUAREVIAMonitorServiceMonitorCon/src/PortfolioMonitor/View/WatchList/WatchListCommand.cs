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
        CopyWatchList = 10
    }
}
