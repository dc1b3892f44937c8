using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The quotes of an instrument that changed, as the InstrumentChanged event passes them. The
    /// files use it only as a parameter or result type and call no member on it, so it declares
    /// none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("9B7EB255-6783-4FE9-8DA5-BECAC99C3A4B")]
    public interface QUAREVIAQuotes
    {
    }
}
