using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One quote, as ICQGDOMQuotes.get_ItemByPrice returns it. The files use it only as a parameter
    /// or result type and call no member on it, so it declares none; its Guid is generated.
    /// </summary>
    [ComImport, Guid("E5E8FD6E-2A17-48B1-8D31-9C30BA6FAD39")]
    public interface QUAREVIAQuote
    {
    }
}
