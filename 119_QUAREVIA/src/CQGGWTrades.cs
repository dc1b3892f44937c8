using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface the files name for ICQGGWTrades: the gateway trades of a fill. It adds
    /// nothing to ICQGGWTrades and carries its Guid. No file names its class, so no CoClass is
    /// given.
    /// </summary>
    [ComImport, Guid("E6C9418A-80FD-482F-A8E6-C660A335B599")]
    public interface CQGGWTrades : ICQGGWTrades
    {
    }
}
