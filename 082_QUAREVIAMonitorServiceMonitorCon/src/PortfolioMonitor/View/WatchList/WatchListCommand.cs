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
    }
}
