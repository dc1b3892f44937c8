using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGSessionsCollectionClass: session sets. It adds nothing to
    /// ICQGSessionsCollection and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGSessionsCollection.
    /// </summary>
    [ComImport, Guid("39199560-FB9F-4225-896F-ED229473551A"), CoClass(typeof(CQGSessionsCollectionClass))]
    public interface CQGSessionsCollection : ICQGSessionsCollection
    {
    }
}
