using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One sub-minute bars request, as its collection and events hand it out. The files use it only
    /// as a parameter or result type and call no member on it, so it declares none; its Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("A3417BB3-4073-4323-9262-A2AD90DDF4B9")]
    public interface QUAREVIASubMinuteBars
    {
    }
}
