using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface the files name for ICQGInstrument: one instrument. It adds nothing to
    /// ICQGInstrument and carries its Guid. No file names its class, so no CoClass is given.
    /// </summary>
    [ComImport, Guid("1DFCC4C4-86C4-4A9C-9C3A-2ABA7653A0F9")]
    public interface QUAREVIAInstrument : ICQGInstrument
    {
    }
}
