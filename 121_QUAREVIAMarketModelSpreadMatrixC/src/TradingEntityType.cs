namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Outright is 0 and is therefore the default. OutrightPriceData and InterCommodity name the
    /// same values as Outright and Spread.
    /// </summary>
    public enum TradingEntityType
    {
        Outright = 0,
        Spread,
        IntraStrategySpread,
        ArbitraryInstrument,
        ExplicitSpreadFutures,
        OutrightPriceData = Outright,
        InterCommodity = Spread
    }
}
