namespace QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces
{
    /// <summary>
    /// Which option series of an underlying a list holds.
    /// </summary>
    public enum OptionSeriesListType : byte
    {
        /// <summary>All option series.</summary>
        FullList = 0,
    }
}
