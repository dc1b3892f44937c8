using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the InstrumentsGroupResolved instrument event. The arguments are those
    /// _ICQGCELInstrumentEvents_SinkHelper.InstrumentsGroupResolved receives and hands on.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELInstrumentEvents_InstrumentsGroupResolvedEventHandler([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentsGroup pInstrumentsGroup, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAError pError);
}
