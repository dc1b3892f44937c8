// Stand-in for OLEDBPRVLib, the type library of the host application's own OLE DB provider (a native
// COM server). Part 017 creates the provider's coclass and hands it to part 138, which asks it for the
// OLE DB interfaces 138 declares. The provider itself is the host's; this plain class implements none
// of those interfaces, so a connection through it is refused, as when the provider is not installed.
namespace OLEDBPRVLib
{
    /// <summary>The host's OLE DB provider coclass; an ordinary class here (no COM).</summary>
    public class QUAREVIAOleDBProviderClass
    {
    }
}
