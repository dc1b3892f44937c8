using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One advanced study definition, as ICQGAdvancedStudyDefinitions hands it out. The files use
    /// it only as a parameter or result type and call no member on it, so it declares none; its
    /// Guid is generated.
    /// </summary>
    [ComImport, Guid("D6E8C7EB-38A6-4953-B2E5-F44CAD202A67")]
    public interface QUAREVIAAdvancedStudyDefinition
    {
    }
}
