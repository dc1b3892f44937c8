namespace QUAREVIA.Trading.AlgoOrderMonitor.UIContract 
{
    /// <summary>
    /// Kind of grid area, such as a cell or empty space.
    /// </summary>
    public enum AlgoOrderMonitorAreaType
    {
        Default,
        Empty,
        Cell,

        /// <summary>No grid area, as <see cref="Default"/> (ContextMenuManager).</summary>
        Invalid = Default,
    }
}
