using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGSessionClass: one trading session. It adds nothing to
    /// ICQGSession and carries its Guid, so a cast to it is a QueryInterface for ICQGSession.
    /// </summary>
    [ComImport, Guid("C2959BDE-D7AF-4176-A14D-501B11C2F5C4"), CoClass(typeof(CQGSessionClass))]
    public interface CQGSession : ICQGSession
    {
    }
}
