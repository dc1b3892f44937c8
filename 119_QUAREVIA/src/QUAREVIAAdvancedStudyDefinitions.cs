using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIAAdvancedStudyDefinitionsClass: advanced study definitions
    /// by name and abbreviation. It adds nothing to ICQGAdvancedStudyDefinitions and carries its
    /// Guid, so a cast to it is a QueryInterface for ICQGAdvancedStudyDefinitions.
    /// </summary>
    [ComImport, Guid("192436DE-02CE-4F91-A1ED-5E60359E758D"), CoClass(typeof(QUAREVIAAdvancedStudyDefinitionsClass))]
    public interface QUAREVIAAdvancedStudyDefinitions : ICQGAdvancedStudyDefinitions
    {
    }
}
