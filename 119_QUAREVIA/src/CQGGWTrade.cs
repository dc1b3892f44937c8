using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One gateway trade, as ICQGGWTrades hands it out. The files use it only as a parameter or
    /// result type and call no member on it, so it declares none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("074BA0AC-6EC0-4B3A-AA2F-F56E5C51AD8A")]
    public interface CQGGWTrade
    {
    }
}
