using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGPositionsClass: positions by index. It adds nothing to
    /// ICQGPositions and carries its Guid, so a cast to it is a QueryInterface for ICQGPositions.
    /// </summary>
    [ComImport, Guid("37009778-3839-4261-A02D-F2F821E070DE"), CoClass(typeof(CQGPositionsClass))]
    public interface CQGPositions : ICQGPositions
    {
    }
}
