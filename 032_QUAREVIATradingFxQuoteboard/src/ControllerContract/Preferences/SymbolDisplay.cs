namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences
{
    /// <summary>
    /// Values are persisted; Both shows symbol and description together.
    /// </summary>
    public enum SymbolDisplay
    {
        Symbol = 0,
        Description = 1,
        Both = 2,

        /// <summary>Same as Both (134 FxQuoteboardViewPreferenceControl).</summary>
        SymbolAndDescription = Both,

        /// <summary>Same as Description (134 FxQuoteboardViewPreferenceControl).</summary>
        SymbolDescription = Description,
    }
}
