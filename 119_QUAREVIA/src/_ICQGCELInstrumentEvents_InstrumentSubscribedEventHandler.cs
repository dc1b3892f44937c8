using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the InstrumentSubscribed instrument event. The arguments are those
    /// _ICQGCELInstrumentEvents_SinkHelper.InstrumentSubscribed receives and hands on.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELInstrumentEvents_InstrumentSubscribedEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrSymbol, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument);
}
