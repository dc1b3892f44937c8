namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// Defines order side mode.
    /// </summary>
    public enum OrderSideMode
    {
        /// <summary>
        /// Invert is 0, so it is the default, not Direct.
        /// </summary>
        Invert = 0,
        Direct = 1,

        /// <summary>Same as <see cref="Invert"/> (072 TradingControlManager).</summary>
        Inverted = Invert,

        /// <summary>Same as <see cref="Direct"/> (072 TradingControlManager).</summary>
        Plain = Direct,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        PlaceBuyOrder = 2,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        PlaceSellOrder = 3
    }
}
