using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The changes to an order that ICQGOrder.PrepareModify returns and ICQGOrder.Modify applies.
    /// The files use it only as a parameter or result type and call no member on it, so it declares
    /// none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("5E48084A-7606-4FC3-9A06-DDF97AD18875")]
    public interface CQGOrderModify
    {
    }
}
