namespace QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring
{
    /// <summary>
    /// Byte-backed; Ascending is 0 and Descending is 1.
    /// </summary>
    public enum MarketDepthColoringGradientDirection : byte
    {
        Ascending,
        Descending,
        /// <summary>Used by 143's VisualParametersProvider.</summary>
        LeftToRight = 2,
        /// <summary>Used by 143's VisualParametersProvider.</summary>
        RightToLeft = 3
    }
}
