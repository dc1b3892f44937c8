using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the IncorrectSymbol instrument event. The arguments are those
    /// _ICQGCELInstrumentEvents_SinkHelper.IncorrectSymbol receives and hands on.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELInstrumentEvents_IncorrectSymbolEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrSymbol);
}
