using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIAYieldsCollectionClass: yields requests by id. It adds
    /// nothing to ICQGYieldsCollection and carries its Guid, so a cast to it is a QueryInterface
    /// for ICQGYieldsCollection.
    /// </summary>
    [ComImport, Guid("BDE68E30-6854-4D40-8154-9FA2F3F304DB"), CoClass(typeof(QUAREVIAYieldsCollectionClass))]
    public interface QUAREVIAYieldsCollection : ICQGYieldsCollection
    {
    }
}
