using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGOrderClass: one order. It adds nothing to ICQGOrder and carries
    /// its Guid, so a cast to it is a QueryInterface for ICQGOrder.
    /// </summary>
    [ComImport, Guid("1CAE2075-3ADB-46BC-B8F6-FF3206824378"), CoClass(typeof(CQGOrderClass))]
    public interface CQGOrder : ICQGOrder
    {
    }
}
