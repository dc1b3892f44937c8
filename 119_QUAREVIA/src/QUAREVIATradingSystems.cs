using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIATradingSystemsClass: trading systems by id. It adds nothing
    /// to ICQGTradingSystems and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGTradingSystems.
    /// </summary>
    [ComImport, Guid("D0A441E8-F29B-43D4-9127-2F8F6643150C"), CoClass(typeof(QUAREVIATradingSystemsClass))]
    public interface QUAREVIATradingSystems : ICQGTradingSystems
    {
    }
}
