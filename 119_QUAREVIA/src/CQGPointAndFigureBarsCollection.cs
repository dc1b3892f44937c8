using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGPointAndFigureBarsCollectionClass: point-and-figure bar requests
    /// by id. It adds nothing to ICQGPointAndFigureBarsCollection and carries its Guid, so a cast
    /// to it is a QueryInterface for ICQGPointAndFigureBarsCollection.
    /// </summary>
    [ComImport, Guid("294C5060-73DC-421F-9051-C241B4FA009B"), CoClass(typeof(CQGPointAndFigureBarsCollectionClass))]
    public interface CQGPointAndFigureBarsCollection : ICQGPointAndFigureBarsCollection
    {
    }
}
