namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences
{
    /// <summary>
    /// Values are persisted; do not renumber.
    /// </summary>
    public enum NetChangeDisplay
    {
        NetChange = 0,
        NetChangePercent = 1,
    }
}
