using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIACommodityInstrumentsClass: the instruments of one
    /// commodity. It adds nothing to ICQGCommodityInstruments and carries its Guid, so a cast to it
    /// is a QueryInterface for ICQGCommodityInstruments.
    /// </summary>
    [ComImport, Guid("C1C22A85-589A-414D-87D8-35936103C270"), CoClass(typeof(QUAREVIACommodityInstrumentsClass))]
    public interface QUAREVIACommodityInstruments : ICQGCommodityInstruments
    {
    }
}
