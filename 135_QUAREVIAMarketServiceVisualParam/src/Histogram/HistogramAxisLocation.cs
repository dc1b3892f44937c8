namespace QUAREVIA.Market.Service.VisualParametersContract.Histogram
{
    public enum HistogramAxisLocation : byte
    {
        /// <summary>
        /// Values count from zero in this order, so adding one in between renumbers the rest.
        /// </summary>
        LeftRight, AllLeft, Center, AllRight,
        /// <summary>Used by 143's VisualParametersProvider.</summary>
        Off = 4
    }
}
