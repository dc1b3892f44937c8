using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface the files name for ICQGManualFills: manual fills by index. It adds
    /// nothing to ICQGManualFills and carries its Guid. No file names its class, so no CoClass is
    /// given.
    /// </summary>
    [ComImport, Guid("0D916E96-72C7-41D1-852A-1396B6031AFF")]
    public interface CQGManualFills : ICQGManualFills
    {
    }
}
