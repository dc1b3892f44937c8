using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One TFlow bars request, as the TFlowBars events pass it. The files use it only as a
    /// parameter or result type and call no member on it, so it declares none; its Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("3F6317FA-D7F7-4CE6-8A3E-1C5874F7C56A")]
    public interface CQGTFlowBars
    {
    }
}
