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
        SymbolsForFormula,

        /// <summary>
        /// The entered symbol is taken as it is (Enter alone).
        /// </summary>
        NoExpanding,

        /// <summary>
        /// The entered symbol is expanded to its short chain (Ctrl+Enter).
        /// </summary>
        ShortExpanding,

        /// <summary>
        /// The entered symbol is expanded to its full chain (Shift+Ctrl+Alt+Enter).
        /// </summary>
        FullExpanding,

        /// <summary>
        /// The entered symbol is expanded to its futures.
        /// </summary>
        Futures,

        /// <summary>
        /// The entered symbol is added as it is (143's name of <see cref="NoExpanding"/>).
        /// </summary>
        AddNew = NoExpanding
    }
}
