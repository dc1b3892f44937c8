using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One transaction, as ICQGTransactions hands it out. The files use it only as a parameter or
    /// result type and call no member on it, so it declares none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("42109BD6-1E24-48A7-A2BD-6A7A491F04AC")]
    public interface QUAREVIATransaction
    {
    }
}
