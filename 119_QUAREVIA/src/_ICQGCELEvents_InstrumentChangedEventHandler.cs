using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the InstrumentChanged event. The arguments are those of the same event of
    /// _ICQGCELInstrumentEvents, as its sink helper receives them.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELEvents_InstrumentChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAQuotes ChangedQuotes, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentProperties ChangedProperties);
}
