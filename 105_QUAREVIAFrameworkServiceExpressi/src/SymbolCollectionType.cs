namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    /// <summary>
    /// Types of symbol collection.
    /// </summary>
    public enum SymbolCollectionType
    {
        /// <summary>
        /// Represents an undefined value.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Represents a set of instruments relating to other instruments. 
        /// </summary>
        RelatedInstruments,

        /// <summary>
        /// Represents symbols referenced by a formula.
        /// </summary>
        FormulaSymbols,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        Futures = 3,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        Options = 4
    }
}
