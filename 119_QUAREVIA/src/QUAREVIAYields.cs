using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIAYieldsClass: one yields request. It adds nothing to
    /// ICQGYields and carries its Guid, so a cast to it is a QueryInterface for ICQGYields.
    /// </summary>
    [ComImport, Guid("C2364BAD-6909-481E-9DCD-7F3BAB0A81C3"), CoClass(typeof(QUAREVIAYieldsClass))]
    public interface QUAREVIAYields : ICQGYields
    {
    }
}
