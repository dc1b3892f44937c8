using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the InstrumentDOMChanged event. The arguments are those of the same event of
    /// _ICQGCELInstrumentEvents, as its sink helper receives them.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELEvents_InstrumentDOMChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument, [In, MarshalAs(UnmanagedType.Interface)] CQGDOMQuotes ChangedDOMQuotes, [In, MarshalAs(UnmanagedType.Interface)] CQGDOMQuotes RemovedDOMQuotes);
}
