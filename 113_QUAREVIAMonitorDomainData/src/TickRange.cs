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
        Unchanged,
        /// <summary>Price at a new high of the day; used by 143's PortfolioMonitorDataSource.</summary>
        HighAtTheDayExtend,
        /// <summary>Price at a new low of the day; used by 143's PortfolioMonitorDataSource.</summary>
        LowAtTheDayExtend,
        /// <summary>Used by 054's preview sample price hint.</summary>
        Up = Upward
    }
}
