namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Invalid is 0, so default(ContractTypes) reads as Invalid. ContractInfo always reports
    /// Futures.
    /// </summary>
    public enum ContractTypes
    {
        /// <summary>
        /// Invalid contract type
        /// </summary>
        Invalid        = 0,
        /// <summary>
        /// Futures type of a contract
        /// </summary>
        Futures        = 1,
        /// <summary>
        /// Option type of a contract
        /// </summary>
        Option        = 2,
        /// <summary>
        /// Bond type of a contract
        /// </summary>
        Bond        = 3,
        /// <summary>
        /// Futures whose months are not configured
        /// </summary>
        NON_CONFIG_MONTH_FUT = 4,
        /// <summary>
        /// Cash (physical) type of a contract
        /// </summary>
        Cash        = 5,
        /// <summary>
        /// Butterfly strategy
        /// </summary>
        Butterfly   = 6,
        /// <summary>
        /// Calendar spread strategy
        /// </summary>
        CalendarSpread = 7,
        /// <summary>
        /// Crack spread strategy
        /// </summary>
        Crack       = 8,
        /// <summary>
        /// Entry of a strategy
        /// </summary>
        Entry       = 9,
        /// <summary>
        /// Same as Invalid
        /// </summary>
        None        = Invalid,
        /// <summary>
        /// Same as Futures
        /// </summary>
        FUTURES     = Futures,
        /// <summary>
        /// Same as Option
        /// </summary>
        OptionOnFutures = Option,
        /// <summary>
        /// Same as Bond
        /// </summary>
        BOND        = Bond
    };
}
