using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// A group of instruments, as the instrument events report it. The files use it only as a
    /// parameter or result type and call no member on it, so it declares none; its Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("B195E8EF-3963-4101-97AD-72CDCE070E83")]
    public interface QUAREVIAInstrumentsGroup
    {
    }
}
