using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the InstrumentDOMChanged instrument event. The arguments are those
    /// _ICQGCELInstrumentEvents_SinkHelper.InstrumentDOMChanged receives and hands on.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELInstrumentEvents_InstrumentDOMChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument, [In, MarshalAs(UnmanagedType.Interface)] CQGDOMQuotes ChangedDOMQuotes, [In, MarshalAs(UnmanagedType.Interface)] CQGDOMQuotes RemovedDOMQuotes);
}
