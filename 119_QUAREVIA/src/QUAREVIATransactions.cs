using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIATransactionsClass: transactions by index. It adds nothing
    /// to ICQGTransactions and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGTransactions.
    /// </summary>
    [ComImport, Guid("A65CFCD4-A281-47CF-AD6E-39DD5B86C504"), CoClass(typeof(QUAREVIATransactionsClass))]
    public interface QUAREVIATransactions : ICQGTransactions
    {
    }
}
