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
        Bond        = 3
    };
}
