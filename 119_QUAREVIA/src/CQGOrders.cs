using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGOrdersClass: a collection of orders. It adds nothing to
    /// ICQGOrders and carries its Guid, so a cast to it is a QueryInterface for ICQGOrders.
    /// </summary>
    [ComImport, Guid("835A359A-8ECF-4F61-84DE-1DA05D34ADB5"), CoClass(typeof(CQGOrdersClass))]
    public interface CQGOrders : ICQGOrders
    {
    }
}
