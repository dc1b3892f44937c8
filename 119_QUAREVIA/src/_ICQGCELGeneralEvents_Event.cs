using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The events of _ICQGCELGeneralEvents as a managed caller adds and removes handlers. The
    /// runtime creates _ICQGCELGeneralEvents_EventProvider for the COM object and forwards each
    /// add_ and remove_ call to the provider method of the same name, which advises or unadvises
    /// one sink helper per handler.
    /// </summary>
    [ComEventInterface(typeof(_ICQGCELGeneralEvents), typeof(_ICQGCELGeneralEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ICQGCELGeneralEvents_Event
    {
        void add_CELStarted(_ICQGCELGeneralEvents_CELStartedEventHandler handler);

        void remove_CELStarted(_ICQGCELGeneralEvents_CELStartedEventHandler handler);

        void add_LineTimeChanged(_ICQGCELGeneralEvents_LineTimeChangedEventHandler handler);

        void remove_LineTimeChanged(_ICQGCELGeneralEvents_LineTimeChangedEventHandler handler);

        void add_GWConnectionStatusChanged(_ICQGCELGeneralEvents_GWConnectionStatusChangedEventHandler handler);

        void remove_GWConnectionStatusChanged(_ICQGCELGeneralEvents_GWConnectionStatusChangedEventHandler handler);

        void add_DataConnectionStatusChanged(_ICQGCELGeneralEvents_DataConnectionStatusChangedEventHandler handler);

        void remove_DataConnectionStatusChanged(_ICQGCELGeneralEvents_DataConnectionStatusChangedEventHandler handler);

        void add_IsReady(_ICQGCELGeneralEvents_IsReadyEventHandler handler);

        void remove_IsReady(_ICQGCELGeneralEvents_IsReadyEventHandler handler);

        void add_OnIdle(_ICQGCELGeneralEvents_OnIdleEventHandler handler);

        void remove_OnIdle(_ICQGCELGeneralEvents_OnIdleEventHandler handler);

        void add_DataError(_ICQGCELGeneralEvents_DataErrorEventHandler handler);

        void remove_DataError(_ICQGCELGeneralEvents_DataErrorEventHandler handler);

        void add_CurrencyRatesChanged(_ICQGCELGeneralEvents_CurrencyRatesChangedEventHandler handler);

        void remove_CurrencyRatesChanged(_ICQGCELGeneralEvents_CurrencyRatesChangedEventHandler handler);
    }
}
