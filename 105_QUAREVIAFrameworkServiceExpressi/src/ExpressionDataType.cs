namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    /// <summary>
    /// All available expression data types.
    /// </summary>
    [System.Flags]
    public enum ExpressionDataType
    {
        /// <summary>
        /// Invalid expression data type.
        /// </summary>
        Invalid = 1 << 0x1f,

        /// <summary>
        /// Single future.
        /// </summary>
        Future = 1 << 0x00,

        /// <summary>
        /// Single option.
        /// </summary>
        Option = 1 << 0x01,

        /// <summary>
        /// Single stock.
        /// </summary>
        Stock = 1 << 0x02,

        /// <summary>
        /// Single currency.
        /// </summary>
        Currency = 1 << 0x03,

        /// <summary>
        /// Single bond.
        /// </summary>
        Bond = 1 << 0x04,

        /// <summary>
        /// Symbol (underlying) of some single option.
        /// This is the only type of data the user is able enter 
        /// in the trade ticket.
        /// </summary>
        Symbol = 1 << 0x05,

        /// <summary>
        /// Yield.
        /// Yield differ slightly from a financial standpoint.  
        /// Yields are generally associated with a single component 
        /// and are not combined with other expressions.  For example, 
        /// the Yield of the 30 Year T-Bond will be reported if the user 
        /// selects the spread between the YD of 30 Year T-Bond and a 
        /// physical SPX stock.  About the only meaningful spread would 
        /// be selecting the YD of a single Bond as only Bonds have yields.
        /// </summary>
        Yield = 1 << 0x0c,

        /// <summary>
        /// Net change mode.
        /// </summary>
        NC = 1 << 0x0d,

        /// <summary>
        /// Proposed expression.
        /// </summary>
        Expression = 1 << 0x0e,

        //
        // synthetic data
        // .

        /// <summary>
        /// Spot.
        /// </summary>
        Aggregation = 1 << 0x18,

        /// <summary>
        /// Pack (Spread).
        /// </summary>
        SyntheticSpread = 1 << 0x19,

        /// <summary>
        /// Strategy.
        /// </summary>
        SyntheticStrategy = 1 << 0x1a,

        /// <summary>
        /// User-defined.
        /// </summary>
        SyntheticUds = 1 << 0x1b,

        /// <summary>
        /// Expression that could not be resolved (113 SymbolSpecification).
        /// </summary>
        Unresolvable = 1 << 0x06,

        /// <summary>
        /// Synthetic strategy within one exchange (113 SymbolSpecification.IsSyntheticStrategy).
        /// </summary>
        IntraExchangeSyntheticStrategy = 1 << 0x07,

        /// <summary>
        /// Synthetic strategy across exchanges (113 SymbolSpecification.IsSyntheticStrategy).
        /// </summary>
        InterExchangeSyntheticStrategy = 1 << 0x08,

        /// <summary>
        /// Same as <see cref="SyntheticUds"/> (113 SymbolSpecification.IsSyntheticUds).
        /// </summary>
        UserDefinedSynthetic = SyntheticUds,

        /// <summary>
        /// Same as <see cref="Unresolvable"/> (032 SymbolSpecification, 040 TradingEntity).
        /// </summary>
        Unknown = Unresolvable,

        /// <summary>
        /// Exchange-listed spread (040 QuoteDispatcher description).
        /// </summary>
        Spread = 1 << 0x09,

        /// <summary>
        /// Spread of monthly options (032 TradingStateManager).
        /// </summary>
        OptionsMonthlySpreadExpression = 1 << 0x0a,

        /// <summary>
        /// Spread of weekly options (032 TradingStateManager).
        /// </summary>
        OptionsWeeklySpreadExpression = 1 << 0x0b,
    }
}
