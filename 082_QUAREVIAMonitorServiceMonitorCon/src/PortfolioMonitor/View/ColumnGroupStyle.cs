namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Column grouping style reported by IGridControl.GroupStyle.
    /// </summary>
    public enum ColumnGroupStyle
    {
        Chart,
        Indicator
    }
}
