namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// Defines order speculation type
    /// </summary>
    public enum OrderSpeculationType
    {
        /// <summary>
        /// Undefined type
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Speculation type
        /// </summary>
        Speculation = 1,
        /// <summary>
        /// Arbitrage type
        /// </summary>
        Arbitrage = 2,
        /// <summary>
        /// Hedge type
        /// </summary>
        Hedge = 3
    }
}
