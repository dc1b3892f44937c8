using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the InstrumentChanged instrument event. The arguments are those
    /// _ICQGCELInstrumentEvents_SinkHelper.InstrumentChanged receives and hands on.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELInstrumentEvents_InstrumentChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAQuotes ChangedQuotes, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentProperties ChangedProperties);
}
