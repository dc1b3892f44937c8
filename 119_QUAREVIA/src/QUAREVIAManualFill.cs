using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One manual fill, as ICQGManualFills and the ManualFillChanged event hand it out. The files
    /// use it only as a parameter or result type and call no member on it, so it declares none; its
    /// Guid is generated.
    /// </summary>
    [ComImport, Guid("024D0B86-FE60-4A31-A07B-1C6D68B16420")]
    public interface QUAREVIAManualFill
    {
    }
}
