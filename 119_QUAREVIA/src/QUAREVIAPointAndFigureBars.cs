using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One point-and-figure bars request, as its collection and events hand it out. The files use
    /// it only as a parameter or result type and call no member on it, so it declares none; its
    /// Guid is generated.
    /// </summary>
    [ComImport, Guid("4C89191C-59C1-4A56-B51E-D042A9724276")]
    public interface QUAREVIAPointAndFigureBars
    {
    }
}
