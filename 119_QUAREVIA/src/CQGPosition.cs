using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One position, as ICQGPositions hands it out. The files use it only as a parameter or result
    /// type and call no member on it, so it declares none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("ADC5C371-4EDC-4DAD-9A3D-39CF2ACD1003")]
    public interface CQGPosition
    {
    }
}
