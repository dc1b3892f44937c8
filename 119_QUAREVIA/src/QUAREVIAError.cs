using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The error an instruments group request resolves with. The files use it only as a parameter
    /// or result type and call no member on it, so it declares none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("9723481C-7065-4A3F-8BDD-EB30B3EE90AD")]
    public interface QUAREVIAError
    {
    }
}
