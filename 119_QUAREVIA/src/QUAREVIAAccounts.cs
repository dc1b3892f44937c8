using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIAAccountsClass: a collection of accounts. It adds nothing to
    /// ICQGAccounts and carries its Guid, so a cast to it is a QueryInterface for ICQGAccounts.
    /// </summary>
    [ComImport, Guid("CBFA3C2A-3548-4CB6-AFFD-E184F7B8BC01"), CoClass(typeof(QUAREVIAAccountsClass))]
    public interface QUAREVIAAccounts : ICQGAccounts
    {
    }
}
