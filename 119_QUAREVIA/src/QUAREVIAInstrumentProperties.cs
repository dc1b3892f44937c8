using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface the files name for ICQGInstrumentProperties: the properties of an
    /// instrument. It adds nothing to ICQGInstrumentProperties and carries its Guid. No file names
    /// its class, so no CoClass is given.
    /// </summary>
    [ComImport, Guid("FA7441BD-4EE8-4BB2-89D8-C86A2F098B48")]
    public interface QUAREVIAInstrumentProperties : ICQGInstrumentProperties
    {
    }
}
