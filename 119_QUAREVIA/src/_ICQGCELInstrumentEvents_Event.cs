/*
 * Declares an add and a remove method for each of the seven events of _ICQGCELInstrumentEvents, in
 * the same order as that interface's methods. Each pair takes the delegate type whose parameters
 * match the source method of the same name, so a handler receives exactly the arguments the COM
 * side sends.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The events of _ICQGCELInstrumentEvents as a managed caller adds and removes handlers. The
    /// runtime creates _ICQGCELInstrumentEvents_EventProvider for the COM object and forwards each
    /// add_ and remove_ call to the provider method of the same name.
    /// </summary>
    [ComEventInterface(typeof(_ICQGCELInstrumentEvents), typeof(_ICQGCELInstrumentEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ICQGCELInstrumentEvents_Event
    {
        void add_InstrumentSubscribed(_ICQGCELInstrumentEvents_InstrumentSubscribedEventHandler handler);

        void remove_InstrumentSubscribed(_ICQGCELInstrumentEvents_InstrumentSubscribedEventHandler handler);

        void add_InstrumentChanged(_ICQGCELInstrumentEvents_InstrumentChangedEventHandler handler);

        void remove_InstrumentChanged(_ICQGCELInstrumentEvents_InstrumentChangedEventHandler handler);

        /// <summary>
        /// Changed and removed DOM quotes arrive as two arguments of the same CQGDOMQuotes type, so
        /// a handler tells them apart only by position.
        /// </summary>
        void add_InstrumentDOMChanged(_ICQGCELInstrumentEvents_InstrumentDOMChangedEventHandler handler);

        void remove_InstrumentDOMChanged(_ICQGCELInstrumentEvents_InstrumentDOMChangedEventHandler handler);

        void add_IncorrectSymbol(_ICQGCELInstrumentEvents_IncorrectSymbolEventHandler handler);

        void remove_IncorrectSymbol(_ICQGCELInstrumentEvents_IncorrectSymbolEventHandler handler);

        void add_CommodityInstrumentsResolved(_ICQGCELInstrumentEvents_CommodityInstrumentsResolvedEventHandler handler);

        void remove_CommodityInstrumentsResolved(_ICQGCELInstrumentEvents_CommodityInstrumentsResolvedEventHandler handler);

        /// <summary>
        /// The group and a QUAREVIAError arrive together in one call, so one handler sees both.
        /// </summary>
        void add_InstrumentsGroupResolved(_ICQGCELInstrumentEvents_InstrumentsGroupResolvedEventHandler handler);

        void remove_InstrumentsGroupResolved(_ICQGCELInstrumentEvents_InstrumentsGroupResolvedEventHandler handler);

        /// <summary>
        /// The change type comes first, ahead of the group and the changed instruments as a
        /// QUAREVIAStringCollection.
        /// </summary>
        void add_InstrumentsGroupChanged(_ICQGCELInstrumentEvents_InstrumentsGroupChangedEventHandler handler);

        void remove_InstrumentsGroupChanged(_ICQGCELInstrumentEvents_InstrumentsGroupChangedEventHandler handler);
    }
}
