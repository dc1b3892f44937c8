using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface the files name for ICQGAdvancedStudy: one advanced study request. It
    /// adds nothing to ICQGAdvancedStudy and carries its Guid. No file names its class, so no
    /// CoClass is given.
    /// </summary>
    [ComImport, Guid("201C1944-C036-4448-8C40-BB964B71CE9E")]
    public interface QUAREVIAAdvancedStudy : ICQGAdvancedStudy
    {
    }
}
