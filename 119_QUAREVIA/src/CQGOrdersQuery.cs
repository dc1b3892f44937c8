using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGOrdersQueryClass: a query for orders. It adds nothing to
    /// ICQGOrdersQuery and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGOrdersQuery.
    /// </summary>
    [ComImport, Guid("5DAAEC7E-DEFC-4863-A8C8-46D6FD99A5CB"), CoClass(typeof(CQGOrdersQueryClass))]
    public interface CQGOrdersQuery : ICQGOrdersQuery
    {
    }
}
