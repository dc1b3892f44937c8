using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One curve definition, as ICQGCurveDefinitions hands it out. The files use it only as a
    /// parameter or result type and call no member on it, so it declares none; its Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("00EC0273-8FA0-4B84-A188-93BA0FEA821B")]
    public interface CQGCurveDefinition
    {
    }
}
