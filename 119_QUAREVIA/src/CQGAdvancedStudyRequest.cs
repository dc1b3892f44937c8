using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGAdvancedStudyRequestClass: a request for an advanced study and
    /// the curves it includes. It adds nothing to ICQGAdvancedStudyRequest and carries its Guid, so
    /// a cast to it is a QueryInterface for ICQGAdvancedStudyRequest.
    /// </summary>
    [ComImport, Guid("F6C504AC-8223-42FE-B55B-F47C271A3123"), CoClass(typeof(CQGAdvancedStudyRequestClass))]
    public interface CQGAdvancedStudyRequest : ICQGAdvancedStudyRequest
    {
    }
}
