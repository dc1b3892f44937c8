namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Direction of the combined position for an instrument.
    /// </summary>
    public enum OrdersPositionType
    {
        /// <summary>
        /// Is returned when all the instrument's legs are supported.
        /// </summary>
        Unknown,
        /// <summary>
        /// For spread means combo order is not specified on server.
        /// </summary>
        Zero,
        /// <summary>
        /// For spread means combo order has negative direction.
        /// </summary>
        Short,
        /// <summary>
        /// For spread means combo order has positive direction.
        /// </summary>
        Long,
        /// <summary>Same as Zero.</summary>
        NoPosition = Zero,
        /// <summary>Same as Short.</summary>
        ShortPosition = Short,
        /// <summary>Same as Long.</summary>
        LongPosition = Long,
    }
}
