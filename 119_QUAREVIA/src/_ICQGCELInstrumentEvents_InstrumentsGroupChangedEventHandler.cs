using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the InstrumentsGroupChanged instrument event. The arguments are those
    /// _ICQGCELInstrumentEvents_SinkHelper.InstrumentsGroupChanged receives and hands on.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELInstrumentEvents_InstrumentsGroupChangedEventHandler([In] eChangeType pChangeType, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentsGroup pInstrumentsGroup, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAStringCollection pChangedInstruments);
}
