namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences
{
    /// <summary>
    /// Values are persisted; do not renumber.
    /// </summary>
    public enum NetChangeDisplay
    {
        NetChange = 0,
        NetChangePercent = 1,

        /// <summary>Same as NetChange, the absolute value (134 GlobalFxQuoteboardViewPreferences default).</summary>
        Value = NetChange,
    }
}
