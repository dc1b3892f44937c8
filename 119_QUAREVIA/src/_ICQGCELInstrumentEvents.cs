using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The instrument source interface that _ICQGCELInstrumentEvents_SinkHelper implements. Its
    /// Guid is the one _ICQGCELInstrumentEvents_EventProvider looks the connection point up by; the
    /// methods, in the order the sink helper declares them, are those it implements. Calls go
    /// through the vtable (IUnknown), so this order is the slot order.
    /// </summary>
    [Guid("AF3D6F55-77B3-4468-9270-3752207E4619"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface _ICQGCELInstrumentEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InstrumentSubscribed([In, MarshalAs(UnmanagedType.BStr)] string bstrSymbol, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InstrumentChanged([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAQuotes ChangedQuotes, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentProperties ChangedProperties);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InstrumentDOMChanged([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument, [In, MarshalAs(UnmanagedType.Interface)] CQGDOMQuotes ChangedDOMQuotes, [In, MarshalAs(UnmanagedType.Interface)] CQGDOMQuotes RemovedDOMQuotes);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void IncorrectSymbol([In, MarshalAs(UnmanagedType.BStr)] string bstrSymbol);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CommodityInstrumentsResolved([In, MarshalAs(UnmanagedType.BStr)] string bstrCommodityCode, [In] eInstrumentType pType, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIACommodityInstruments pCommodityInstruments);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InstrumentsGroupResolved([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentsGroup pInstrumentsGroup, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAError pError);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InstrumentsGroupChanged([In] eChangeType pChangeType, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentsGroup pInstrumentsGroup, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAStringCollection pChangedInstruments);
    }
}
