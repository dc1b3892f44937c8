using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGTFlowBarClass: one TFlow bar. It adds nothing to ICQGTFlowBar
    /// and carries its Guid, so a cast to it is a QueryInterface for ICQGTFlowBar.
    /// </summary>
    [ComImport, Guid("A4F23EAA-6E12-48B9-94AA-6EFDEA58F3CD"), CoClass(typeof(CQGTFlowBarClass))]
    public interface CQGTFlowBar : ICQGTFlowBar
    {
    }
}
