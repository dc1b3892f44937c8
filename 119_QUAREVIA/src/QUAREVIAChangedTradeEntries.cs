using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIAChangedTradeEntriesClass: changed trade entries. It adds
    /// nothing to ICQGChangedTradeEntries and carries its Guid, so a cast to it is a QueryInterface
    /// for ICQGChangedTradeEntries.
    /// </summary>
    [ComImport, Guid("B6A7D177-86D9-42A8-8B88-947F208D824E"), CoClass(typeof(QUAREVIAChangedTradeEntriesClass))]
    public interface QUAREVIAChangedTradeEntries : ICQGChangedTradeEntries
    {
    }
}
