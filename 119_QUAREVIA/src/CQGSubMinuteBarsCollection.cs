using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGSubMinuteBarsCollectionClass: sub-minute bar requests by id. It
    /// adds nothing to ICQGSubMinuteBarsCollection and carries its Guid, so a cast to it is a
    /// QueryInterface for ICQGSubMinuteBarsCollection.
    /// </summary>
    [ComImport, Guid("18C57E69-FC41-41E3-8667-78C847A23353"), CoClass(typeof(CQGSubMinuteBarsCollectionClass))]
    public interface CQGSubMinuteBarsCollection : ICQGSubMinuteBarsCollection
    {
    }
}
