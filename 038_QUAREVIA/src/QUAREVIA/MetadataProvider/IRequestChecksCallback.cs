/*
 * Delegate type for looking up instrument metadata by integer id, with a success flag.
 */
using DotNetComponentsLib;

namespace QUAREVIA.MetadataProvider
{
    public delegate bool GetInstrumentFunction(int id, out QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces.IInstrumentMetadata instrument);
}
