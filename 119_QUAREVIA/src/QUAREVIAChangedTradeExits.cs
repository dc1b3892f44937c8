using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIAChangedTradeExitsClass: changed trade exits. It adds
    /// nothing to ICQGChangedTradeExits and carries its Guid, so a cast to it is a QueryInterface
    /// for ICQGChangedTradeExits.
    /// </summary>
    [ComImport, Guid("89AEAA0F-54FA-4F00-83A6-B5166D4BC910"), CoClass(typeof(QUAREVIAChangedTradeExitsClass))]
    public interface QUAREVIAChangedTradeExits : ICQGChangedTradeExits
    {
    }
}
