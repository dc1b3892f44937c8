using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the InstrumentSubscribed event. The arguments are those of the same event of
    /// _ICQGCELInstrumentEvents, as its sink helper receives them.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELEvents_InstrumentSubscribedEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrSymbol, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument);
}
