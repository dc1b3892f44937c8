namespace QUAREVIA.Trading.AlgoOrderMonitor.UIContract 
{
    /// <summary>
    /// Kind of grid area, such as a cell or empty space.
    /// </summary>
    public enum AlgoOrderMonitorAreaType
    {
        Default,
        Empty,
        Cell
    }
}
