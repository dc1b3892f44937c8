namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Column grouping style reported by IGridControl.GroupStyle.
    /// </summary>
    public enum ColumnGroupStyle
    {
        Chart,
        Indicator,
        /// <summary>Used by 143's ColumnCustomNameManager.</summary>
        Repeat = 2,
        /// <summary>Used by 143's ColumnCustomNameManager.</summary>
        After = 3,
        /// <summary>Used by 143's HideColumnsDialogController.</summary>
        SeparateTables = 4,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        ParentStudy = 5,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        ChildStudy = 6
    }
}
