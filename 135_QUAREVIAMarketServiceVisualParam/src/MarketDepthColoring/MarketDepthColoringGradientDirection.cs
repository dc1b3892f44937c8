namespace QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring
{
    /// <summary>
    /// Byte-backed; Ascending is 0 and Descending is 1.
    /// </summary>
    public enum MarketDepthColoringGradientDirection : byte
    {
        Ascending,
        Descending
    }
}
