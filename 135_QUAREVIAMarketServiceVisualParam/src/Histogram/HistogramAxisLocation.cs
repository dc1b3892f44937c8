namespace QUAREVIA.Market.Service.VisualParametersContract.Histogram
{
    public enum HistogramAxisLocation : byte
    {
        /// <summary>
        /// Values count from zero in this order, so adding one in between renumbers the rest.
        /// </summary>
        LeftRight, AllLeft, Center, AllRight,
        /// <summary>Used by 143's VisualParametersProvider.</summary>
        Off = 4,
        /// <summary>Same as AllLeft (054's GridPainterMonitorBase).</summary>
        Left = AllLeft,
        /// <summary>Same as AllRight (054's GridPainterMonitorBase).</summary>
        Right = AllRight,
        /// <summary>Same as LeftRight (054's GridPainterMonitorBase).</summary>
        Automatic = LeftRight
    }
}
