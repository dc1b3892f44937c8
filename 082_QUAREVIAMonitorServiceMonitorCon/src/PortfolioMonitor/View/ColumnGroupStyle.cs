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
        ChildStudy = 6,
        /// <summary>Used by 054's ColumnGroupManager: chart ids make the first band level.</summary>
        ByStudy = Chart,
        /// <summary>Used by 054's ColumnGroupManager: indicator keys make the first band level.</summary>
        ByIndicatorName = Indicator,
        /// <summary>Used by 054's GridControl.IsChartHeader: chart headers are the top-level bands.</summary>
        Hierarchical = Chart,
        /// <summary>Used by 054's GridControl: child bands grouped by indicator caption.</summary>
        ByIndicatorNames = Indicator,
        /// <summary>Used by 054's GridControl: the chart header is the group header.</summary>
        ByChart = Chart,
        /// <summary>Used by 054's GridControl: the indicator header is the group header.</summary>
        ByType = Indicator,
        /// <summary>Used by 054's GridBandRenameHelper: top-level bands are indicator bands.</summary>
        Children = Indicator,
        /// <summary>Used by 054's GridBandRenameHelper: nested bands are indicator bands.</summary>
        Ancestors = Chart,
        /// <summary>Used by 054's ColumnsTitleManager: nested indicator bands take the study colour.</summary>
        Single = Chart,
        /// <summary>Used by 054's ColumnsTitleManager: the group caption is the indicator caption.</summary>
        Multiple = Indicator,
        /// <summary>Used by 054's LayoutManager.Pivot, toggled with TwoRows.</summary>
        OneRow = Chart,
        /// <summary>Used by 054's LayoutManager.Pivot, toggled with OneRow.</summary>
        TwoRows = Indicator,
        /// <summary>Used by 054's PortfolioMonitorMenuManager: the chart header stands for the whole chart.</summary>
        OneBand = Chart,
        /// <summary>Used by 054's PortfolioMonitorMenuManager: chart headers are child bands.</summary>
        TwoBands = Indicator,
        /// <summary>Used by 054's PortfolioMonitorMenu: the chart header offers alerts on all its studies.</summary>
        Studies = Chart,
        /// <summary>Used by 054's ClipboardUtility: indicator columns are headed by the indicator caption.</summary>
        None = Indicator
    }
}
