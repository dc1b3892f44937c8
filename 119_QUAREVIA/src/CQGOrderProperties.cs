using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGOrderPropertiesClass: order properties. It adds nothing to
    /// ICQGOrderProperties and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGOrderProperties.
    /// </summary>
    [ComImport, Guid("3642C43E-1958-4095-ACF4-06D01E51C895"), CoClass(typeof(CQGOrderPropertiesClass))]
    public interface CQGOrderProperties : ICQGOrderProperties
    {
    }
}
