using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the InstrumentsGroupResolved event. The arguments are those of the same event of
    /// _ICQGCELInstrumentEvents, as its sink helper receives them.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELEvents_InstrumentsGroupResolvedEventHandler([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentsGroup pInstrumentsGroup, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAError pError);
}
