using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIACustomStudyClass: one custom study request. It adds nothing
    /// to ICQGCustomStudy and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGCustomStudy.
    /// </summary>
    [ComImport, Guid("46E0172C-EFDB-4F8D-BC46-0FF42B945DDD"), CoClass(typeof(QUAREVIACustomStudyClass))]
    public interface QUAREVIACustomStudy : ICQGCustomStudy
    {
    }
}
