using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the CommodityInstrumentsResolved event. The arguments are those of the same event
    /// of _ICQGCELInstrumentEvents, as its sink helper receives them.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELEvents_CommodityInstrumentsResolvedEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrCommodityCode, [In] eInstrumentType pType, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIACommodityInstruments pCommodityInstruments);
}
