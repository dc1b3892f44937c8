namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Defines "expand" type during entering symbol.
    /// </summary>
    public enum SymbolEnteredExpandType
    {
        /// <summary>
        /// No "expand".
        /// </summary>
        None,

        /// <summary>
        /// Expanding of commodities.
        /// </summary>
        SymbolsForCommodity,

        /// <summary>
        /// Expanding of formulas.
        /// </summary>
        SymbolsForFormula
    }
}
