namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences
{
    /// <summary>
    /// Stored as preference values, so the numbers must stay fixed.
    /// </summary>
    public enum CardSize
    {
        Small = 0,
        Large = 1,

        /// <summary>Same as Large, the size the board starts with (134 GlobalFxQuoteboardViewPreferences default).</summary>
        Regular = Large,
    }
}
