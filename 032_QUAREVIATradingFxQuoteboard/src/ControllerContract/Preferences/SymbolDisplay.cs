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
    }
}
