using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface the files name for ICQGExpression: one expression request. It adds
    /// nothing to ICQGExpression and carries its Guid. No file names its class, so no CoClass is
    /// given.
    /// </summary>
    [ComImport, Guid("E2245D3C-06EB-4AEE-BC87-8FADA4D4B8FE")]
    public interface QUAREVIAExpression : ICQGExpression
    {
    }
}
