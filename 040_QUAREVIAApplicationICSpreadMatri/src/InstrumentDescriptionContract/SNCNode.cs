namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract
{
    /// <summary>
    /// Parts of a strategy name that a naming convention can supply. The numeric values are fixed
    /// explicitly, so the order can be changed without changing them.
    /// </summary>
    public enum SNCNode
    {
        Contract = 0,
        StrategyCommodity = 1,
        /// <summary>
        /// Suffix appending after contract's settlement month.
        /// </summary>
        NearestMonthSuffix = 2,
        /// <summary>
        /// For StrategyCommodity.Futures value of the node is the first-commodity;
        /// for StrategyCommodity.Cash value of the node is the underlying commodity of return - first comodity.
        /// </summary>
        UnderlyingCommodity = 3,
        /// <summary>
        /// Value of the node is the strategy type
        /// </summary>
        StrategyType = 4,
        /// <summary>
        /// Node value is per strategy's unique number
        /// </summary>
        StrategyNumber = 5,
        /// <summary>
        /// First strategy's contract's contract month.
        /// </summary>
        Month = 6,
        /// <summary>
        /// First strategy's contract's contract year.
        /// </summary>
        Year = 7,
        /// <summary>
        /// Value of the node is string, containing suffixes for Option and IL strategies located at the end of the strategy name.
        /// </summary>
        StrategySuffix = 8,
        /// <summary>
        /// Native spread name with dollar and coin parts (SpreadMatrixModel).
        /// </summary>
        SncWithDollarsAndCoins = 9,
        /// <summary>
        /// Full native spread name with dollar and coin parts (SpreadMatrixModel).
        /// </summary>
        FullSncWithDollarsAndCoins = 10
    }
}
