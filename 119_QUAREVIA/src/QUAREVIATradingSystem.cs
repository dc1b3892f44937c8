using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One trading system, as ICQGTradingSystems hands it out. The files use it only as a parameter
    /// or result type and call no member on it, so it declares none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("B842474A-9B77-40F3-847A-55BF57310265")]
    public interface QUAREVIATradingSystem
    {
    }
}
