using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGSessionsClass: one set of sessions. It adds nothing to
    /// ICQGSessions and carries its Guid, so a cast to it is a QueryInterface for ICQGSessions.
    /// </summary>
    [ComImport, Guid("8D221B22-C3BA-4D6D-BDF5-8483E8CE3DF0"), CoClass(typeof(CQGSessionsClass))]
    public interface CQGSessions : ICQGSessions
    {
    }
}
