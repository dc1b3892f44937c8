namespace QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums
{
    /// <summary>
    /// How far the resolution of a symbol goes.
    /// </summary>
    public enum InstrumentResolutionMode : byte
    {
        /// <summary>The instrument with its derivatives.</summary>
        Normal = 0,
        /// <summary>The instrument tree only.</summary>
        TreeOnly,
    }
}
