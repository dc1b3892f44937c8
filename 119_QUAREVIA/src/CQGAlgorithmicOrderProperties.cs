using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGAlgorithmicOrderPropertiesClass: algorithmic order properties.
    /// It adds nothing to ICQGAlgorithmicOrderProperties and carries its Guid, so a cast to it is a
    /// QueryInterface for ICQGAlgorithmicOrderProperties.
    /// </summary>
    [ComImport, Guid("1F8D3D22-3F06-411E-9572-2434F9506A26"), CoClass(typeof(CQGAlgorithmicOrderPropertiesClass))]
    public interface CQGAlgorithmicOrderProperties : ICQGAlgorithmicOrderProperties
    {
    }
}
