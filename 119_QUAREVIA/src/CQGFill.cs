using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface the files name for ICQGFill: one fill of an order. It adds nothing to
    /// ICQGFill and carries its Guid. No file names its class, so no CoClass is given.
    /// </summary>
    [ComImport, Guid("9CBC745E-6D81-4117-96FE-0E2CD4D29736")]
    public interface CQGFill : ICQGFill
    {
    }
}
