using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// A collection of strings, as the InstrumentsGroupChanged event passes the changed
    /// instruments. The files use it only as a parameter or result type and call no member on it,
    /// so it declares none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("85D93A9C-6D6B-415F-A360-0CB222A79D14")]
    public interface QUAREVIAStringCollection
    {
    }
}
