namespace QUAREVIA
{
    /// <summary>
    /// Selects which changed trades ICQGTradingSystemUpdateInfo.get_ChangedExits returns. The files
    /// name only tccAll, the default of that filter.
    /// </summary>
    public enum eTradeChangeCategory : int
    {
        /// <summary>
        /// Every category. No file gives its number; 0, the value of a first member, stands in for
        /// it.
        /// </summary>
        tccAll = 0,
    }
}
