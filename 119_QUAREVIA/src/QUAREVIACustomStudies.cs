using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIACustomStudiesClass: custom studies by id. It adds nothing
    /// to ICQGCustomStudies and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGCustomStudies.
    /// </summary>
    [ComImport, Guid("6F48EEAD-84AE-49D8-B4A3-6CC2DB110A0C"), CoClass(typeof(QUAREVIACustomStudiesClass))]
    public interface QUAREVIACustomStudies : ICQGCustomStudies
    {
    }
}
