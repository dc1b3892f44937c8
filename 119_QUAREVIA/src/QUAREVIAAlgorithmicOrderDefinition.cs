using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface the files name for ICQGAlgorithmicOrderDefinition: one algorithmic
    /// order definition. It adds nothing to ICQGAlgorithmicOrderDefinition and carries its Guid. No
    /// file names its class, so no CoClass is given.
    /// </summary>
    [ComImport, Guid("F2B0FBFE-3DB2-45E1-AA63-18D059818F84")]
    public interface QUAREVIAAlgorithmicOrderDefinition : ICQGAlgorithmicOrderDefinition
    {
    }
}
