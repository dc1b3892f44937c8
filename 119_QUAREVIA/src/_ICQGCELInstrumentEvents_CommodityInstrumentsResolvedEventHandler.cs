using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the CommodityInstrumentsResolved instrument event. The arguments are those
    /// _ICQGCELInstrumentEvents_SinkHelper.CommodityInstrumentsResolved receives and hands on.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELInstrumentEvents_CommodityInstrumentsResolvedEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrCommodityCode, [In] eInstrumentType pType, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIACommodityInstruments pCommodityInstruments);
}
