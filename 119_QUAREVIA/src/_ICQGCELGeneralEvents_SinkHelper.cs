/*
 * Receives COM event callbacks for the general events interface and forwards each one to the
 * delegate stored for it. Every callback method first checks its own delegate field and does
 * nothing when that field is null, so a helper with only some delegates set ignores the other
 * events. The delegate fields and the cookie are public so that registering code can fill them in
 * after construction.
 */
namespace QUAREVIA
{
    using System;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// FHidden marks the type as hidden in type-library browsers. ClassInterfaceType.None stops a
    /// class interface from being generated, so COM callers reach the object only through the
    /// events interface it implements.
    /// </summary>
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ICQGCELGeneralEvents_SinkHelper : 
        _ICQGCELGeneralEvents
    {
        
        /// <summary>
        /// One delegate field per event. Any of them may be null, and a null field makes the
        /// matching callback a no-op.
        /// </summary>
        public _ICQGCELGeneralEvents_CELStartedEventHandler m_CELStartedDelegate;
        
        public _ICQGCELGeneralEvents_LineTimeChangedEventHandler m_LineTimeChangedDelegate;
        
        public _ICQGCELGeneralEvents_GWConnectionStatusChangedEventHandler m_GWConnectionStatusChangedDelegate;
        
        public _ICQGCELGeneralEvents_DataConnectionStatusChangedEventHandler m_DataConnectionStatusChangedDelegate;
        
        public _ICQGCELGeneralEvents_IsReadyEventHandler m_IsReadyDelegate;
        
        public _ICQGCELGeneralEvents_OnIdleEventHandler m_OnIdleDelegate;
        
        public _ICQGCELGeneralEvents_DataErrorEventHandler m_DataErrorDelegate;
        
        public _ICQGCELGeneralEvents_CurrencyRatesChangedEventHandler m_CurrencyRatesChangedDelegate;
        
        /// <summary>
        /// Cookie from a connection-point registration. It is zero until the registering code sets
        /// it, and that code needs it later to unregister this helper.
        /// </summary>
        public int m_dwCookie;
        
        public void CELStarted()
        {
            if ((this.m_CELStartedDelegate != null))
            {
                this.m_CELStartedDelegate();
            }
        }
        
        public void LineTimeChanged(System.DateTime dtTime)
        {
            if ((this.m_LineTimeChangedDelegate != null))
            {
                this.m_LineTimeChangedDelegate(dtTime);
            }
        }
        
        public void GWConnectionStatusChanged(eConnectionStatus eConnStatus)
        {
            if ((this.m_GWConnectionStatusChangedDelegate != null))
            {
                this.m_GWConnectionStatusChangedDelegate(eConnStatus);
            }
        }
        
        public void DataConnectionStatusChanged(eConnectionStatus eConnStatus)
        {
            if ((this.m_DataConnectionStatusChangedDelegate != null))
            {
                this.m_DataConnectionStatusChangedDelegate(eConnStatus);
            }
        }
        
        /// <summary>
        /// pStatus is ref here, but the delegate takes it as out. When a delegate is set, it must
        /// assign the status, and that value goes back to the COM caller. With no delegate, the
        /// caller's value comes back unchanged.
        /// </summary>
        public void IsReady(ref eReadyStatus pStatus)
        {
            if ((this.m_IsReadyDelegate != null))
            {
                this.m_IsReadyDelegate(out pStatus);
            }
        }
        
        public void OnIdle()
        {
            if ((this.m_OnIdleDelegate != null))
            {
                this.m_OnIdleDelegate();
            }
        }
        
        public void DataError(object pObject, string bsError)
        {
            if ((this.m_DataErrorDelegate != null))
            {
                this.m_DataErrorDelegate(pObject, bsError);
            }
        }
        
        public void CurrencyRatesChanged(QUAREVIACurrencyRates pCurrencyRates)
        {
            if ((this.m_CurrencyRatesChangedDelegate != null))
            {
                this.m_CurrencyRatesChangedDelegate(pCurrencyRates);
            }
        }
        
        /// <summary>
        /// Internal, so only this assembly can create helpers. The cookie starts at zero and every
        /// delegate starts null, so all callbacks do nothing until a field is assigned.
        /// </summary>
        internal _ICQGCELGeneralEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_CELStartedDelegate = null;
            this.m_LineTimeChangedDelegate = null;
            this.m_GWConnectionStatusChangedDelegate = null;
            this.m_DataConnectionStatusChangedDelegate = null;
            this.m_IsReadyDelegate = null;
            this.m_OnIdleDelegate = null;
            this.m_DataErrorDelegate = null;
            this.m_CurrencyRatesChangedDelegate = null;
        }
    }
}
