using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIAAccountSummaryClass: the financial figures of one account.
    /// It adds nothing to ICQGAccountSummary and carries its Guid, so a cast to it is a
    /// QueryInterface for ICQGAccountSummary.
    /// </summary>
    [ComImport, Guid("43DF66EA-D9BF-4092-AEB5-63A2BE056108"), CoClass(typeof(QUAREVIAAccountSummaryClass))]
    public interface QUAREVIAAccountSummary : ICQGAccountSummary
    {
    }
}
