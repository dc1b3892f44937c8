using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIAConstantVolumeBarsCollectionClass: constant volume bar
    /// requests by id. It adds nothing to ICQGConstantVolumeBarsCollection and carries its Guid, so
    /// a cast to it is a QueryInterface for ICQGConstantVolumeBarsCollection.
    /// </summary>
    [ComImport, Guid("89E06DC4-6F1C-4FF1-A43E-ED78254C4986"), CoClass(typeof(QUAREVIAConstantVolumeBarsCollectionClass))]
    public interface QUAREVIAConstantVolumeBarsCollection : ICQGConstantVolumeBarsCollection
    {
    }
}
