using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIAAdvancedStudiesClass: advanced studies by id. It adds
    /// nothing to ICQGAdvancedStudies and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGAdvancedStudies.
    /// </summary>
    [ComImport, Guid("9B51BFBF-061F-4196-BAF0-C244A27E6EC8"), CoClass(typeof(QUAREVIAAdvancedStudiesClass))]
    public interface QUAREVIAAdvancedStudies : ICQGAdvancedStudies
    {
    }
}
