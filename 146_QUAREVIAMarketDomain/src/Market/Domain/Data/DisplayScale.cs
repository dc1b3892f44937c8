namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// Display scale of a contract's prices, as a byte code: 0-15 powers of ten, 101-110 powers
    /// of two, 201-205 fractional thirty-seconds and sixty-fourths (the codes of the COM contract
    /// scale). Only carried through, so no names are declared here.
    /// </summary>
    public enum DisplayScale : byte
    {
    }
}
