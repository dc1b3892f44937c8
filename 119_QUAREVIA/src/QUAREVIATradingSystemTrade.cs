using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One trade of a trading system, as ICQGTradingSystemTradesRow hands it out. The files use it
    /// only as a parameter or result type and call no member on it, so it declares none; its Guid
    /// is generated.
    /// </summary>
    [ComImport, Guid("8D2344E7-B949-4F2B-852D-E5E16098F62D")]
    public interface QUAREVIATradingSystemTrade
    {
    }
}
