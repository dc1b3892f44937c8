using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of CQGDOMQuotesClass: the depth-of-market quotes of an instrument. It
    /// adds nothing to ICQGDOMQuotes and carries its Guid, so a cast to it is a QueryInterface for
    /// ICQGDOMQuotes.
    /// </summary>
    [ComImport, Guid("756FE037-BDBE-4CD2-95B5-0E4132E332C8"), CoClass(typeof(CQGDOMQuotesClass))]
    public interface CQGDOMQuotes : ICQGDOMQuotes
    {
    }
}
