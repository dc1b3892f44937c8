using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One account, as ICQGAccounts hands it out and takes it. The files use it only as a parameter
    /// or result type and call no member on it, so it declares none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("FF5ECF18-B170-4326-91F2-9A9A524AF443")]
    public interface QUAREVIAAccount
    {
    }
}
