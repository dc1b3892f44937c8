namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Outright is 0 and is therefore the default.
    /// </summary>
    public enum TradingEntityType
    {
        Outright = 0,
        Spread
    }
}
