namespace QUAREVIA.Trading.AlgoOrderMonitor.Domain
{
    /// <summary>
    /// Values other than Working are single bits, and All is int.MaxValue, so they can be combined
    /// as flags. Working is 0 and therefore cannot be tested as a bit.
    /// </summary>
    public enum OrderStatus
    {
        Working = 0,
        Filled = 1,
        Cancelled = 2,
        Exceptions = 4,
        Parked = 8,
        All = int.MaxValue,

        /// <summary>No status filter, as <see cref="All"/> (ChildOrderManager).</summary>
        None = All,
    }
}
