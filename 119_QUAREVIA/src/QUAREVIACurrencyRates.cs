using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIACurrencyRatesClass: currency rates. It adds nothing to
    /// ICQGCurrencyRates and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGCurrencyRates.
    /// </summary>
    [ComImport, Guid("0B5ED36D-C0CF-42A4-8B92-8BBCA9C97DDC"), CoClass(typeof(QUAREVIACurrencyRatesClass))]
    public interface QUAREVIACurrencyRates : ICQGCurrencyRates
    {
    }
}
