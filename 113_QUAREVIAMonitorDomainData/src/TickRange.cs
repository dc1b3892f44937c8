namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// InRange is 0, so an unset value reads as in range.
    /// </summary>
    public enum TickRange
    {
        InRange,
        NewHigh,
        NewLow,
        Open,
        Undefined,
        Upward,
        Downward,
        Unchanged
    }
}
