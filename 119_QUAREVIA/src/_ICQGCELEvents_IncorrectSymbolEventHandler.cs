using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the IncorrectSymbol event. The arguments are those of the same event of
    /// _ICQGCELInstrumentEvents, as its sink helper receives them.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELEvents_IncorrectSymbolEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrSymbol);
}
