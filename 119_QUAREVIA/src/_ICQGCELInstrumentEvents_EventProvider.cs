/*
 * Exposes the events of a COM instrument-events source as .NET add/remove accessors by managing
 * connection-point subscriptions. The constructor keeps the source only through a weak reference,
 * and the first add calls Init, which looks up the connection point and creates the list of sink
 * helpers. Each add creates a fresh sink helper, advises it on the connection point and stores the
 * returned cookie and the one handler in it, so every added handler has its own COM subscription.
 * Each remove finds the first helper holding an equal handler for that event and unadvises it.
 * When the last helper of any event goes, the remove releases the connection point, so the next
 * add starts over. All accessors lock on the provider instance.
 */
namespace QUAREVIA
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;
    
    internal sealed partial class _ICQGCELInstrumentEvents_EventProvider : 
        _ICQGCELInstrumentEvents_Event, 
        System.IDisposable
    {
        
        /// <summary>
        /// Weak, so this provider does not keep the COM container alive. Init dereferences it each
        /// time a connection point has to be found.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        
        /// <summary>
        /// Sink helpers currently advised, one per added handler across all events. It is null
        /// before the first add and again after the last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Set by Init. Null means not yet initialised or already torn down, and the add accessors
        /// test exactly this to decide whether to call Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Called under the lock, and only from add accessors when m_ConnectionPoint is null. If
        /// the weak reference's target has been collected, Target is null and the
        /// FindConnectionPoint call throws NullReferenceException, leaving both fields unchanged.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp;
            // Interface ID of the outgoing events interface, built from its 16 raw bytes in
            // System.Guid byte order.
            System.Guid _uuid = 
                new System.Guid(new byte[] { 85, 111, 61, 
                    175, 179, 119, 104, 68, 
                    146, 112, 55, 82, 32, 126, 
                    70, 25 });
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref _uuid, out tmp);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tmp));
            // A new empty list replaces any earlier one. This is consistent because the remove
            // accessors null the list and the connection point together.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Adding handlers A and then B gives two helpers with two cookies and a list count of 2.
        /// The source then calls both helpers, and each helper has only its own
        /// InstrumentSubscribed field set.
        /// </summary>
        public void add_InstrumentSubscribed(_ICQGCELInstrumentEvents_InstrumentSubscribedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                // Monitor.Enter with lockTaken lets the finally block exit only if the lock was
                // actually acquired. Locking on this serialises every add and remove accessor of
                // this provider.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _ICQGCELInstrumentEvents_SinkHelper _SinkHelper = new _ICQGCELInstrumentEvents_SinkHelper();
                int pdwCookie = 0;
                // Advise runs before the helper joins the list. If it throws, the finally releases
                // the lock and the list holds no unregistered helper.
                this.m_ConnectionPoint.Advise(_SinkHelper, out pdwCookie);
                // The cookie is kept in the helper because Unadvise in the remove accessor needs
                // it to cancel exactly this subscription.
                _SinkHelper.m_dwCookie = pdwCookie;
                _SinkHelper.m_InstrumentSubscribedDelegate = value;
                this.m_aEventSinkHelpers.Add(((object)(_SinkHelper)));
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Does nothing when the list is null (nothing added yet, or everything removed) or when no
        /// helper holds an equal delegate. Delegate Equals compares target and method, so a newly
        /// created delegate for the same method and target still matches.
        /// </summary>
        public void remove_InstrumentSubscribed(_ICQGCELInstrumentEvents_InstrumentSubscribedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null))
                {
                    // count is read before any removal, and the loop breaks right after the first
                    // match, so the index shift caused by RemoveAt never affects the scan. Only
                    // the first equal helper is removed, so a handler added twice needs two
                    // removes.
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            _ICQGCELInstrumentEvents_SinkHelper SinkHelper = ((_ICQGCELInstrumentEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            // Helpers registered for other events have this field null and are
                            // skipped.
                            if ((SinkHelper.m_InstrumentSubscribedDelegate != null))
                            {
                                if (SinkHelper.m_InstrumentSubscribedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    // Unadvise with the stored cookie stops the source calling
                                    // this helper.
                                    this.m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                                    // count is the size before RemoveAt, so count <= 1 means the
                                    // list is now empty. For example, with one helper and count 1,
                                    // the removal leaves 0, so the connection point is released
                                    // and both fields are nulled, and the next add calls Init
                                    // again.
                                    if ((count <= 1))
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same steps as add_InstrumentSubscribed, but the handler goes into the helper's
        /// InstrumentChanged field. One shared connection point and one list serve all seven events
        /// of this provider.
        /// </summary>
        public void add_InstrumentChanged(_ICQGCELInstrumentEvents_InstrumentChangedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _ICQGCELInstrumentEvents_SinkHelper _SinkHelper = new _ICQGCELInstrumentEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_SinkHelper, out pdwCookie);
                _SinkHelper.m_dwCookie = pdwCookie;
                _SinkHelper.m_InstrumentChangedDelegate = value;
                this.m_aEventSinkHelpers.Add(((object)(_SinkHelper)));
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// The list is shared with the other events, so the teardown check counts helpers of every
        /// event. Removing the last InstrumentChanged handler while handlers for other events
        /// remain keeps the connection point alive.
        /// </summary>
        public void remove_InstrumentChanged(_ICQGCELInstrumentEvents_InstrumentChangedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            _ICQGCELInstrumentEvents_SinkHelper SinkHelper = ((_ICQGCELInstrumentEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if ((SinkHelper.m_InstrumentChangedDelegate != null))
                            {
                                if (SinkHelper.m_InstrumentChangedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                                    // Example: the list holds one InstrumentChanged helper and one
                                    // IncorrectSymbol helper, so count is 2. Removing the first
                                    // leaves one helper, 2 <= 1 is false, and nothing is released.
                                    if ((count <= 1))
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Each call advises a separate helper, even for a handler already added, so adding the
        /// same DOM handler twice makes the source deliver each DOM change to it twice.
        /// </summary>
        public void add_InstrumentDOMChanged(_ICQGCELInstrumentEvents_InstrumentDOMChangedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _ICQGCELInstrumentEvents_SinkHelper _SinkHelper = new _ICQGCELInstrumentEvents_SinkHelper();
                int pdwCookie = 0;
                // Init has run if needed, so m_ConnectionPoint is non-null here unless Init threw,
                // in which case this line is never reached.
                this.m_ConnectionPoint.Advise(_SinkHelper, out pdwCookie);
                _SinkHelper.m_dwCookie = pdwCookie;
                _SinkHelper.m_InstrumentDOMChangedDelegate = value;
                this.m_aEventSinkHelpers.Add(((object)(_SinkHelper)));
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Scans for the first helper whose InstrumentDOMChanged field equals value. Helpers of
        /// other events are passed over because that field is null in them.
        /// </summary>
        public void remove_InstrumentDOMChanged(_ICQGCELInstrumentEvents_InstrumentDOMChangedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            _ICQGCELInstrumentEvents_SinkHelper SinkHelper = ((_ICQGCELInstrumentEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if ((SinkHelper.m_InstrumentDOMChangedDelegate != null))
                            {
                                if (SinkHelper.m_InstrumentDOMChangedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                                    if ((count <= 1))
                                    {
                                        // ReleaseComObject drops this wrapper's reference to the
                                        // connection point. Nulling the field afterwards makes the
                                        // next add run Init instead of using the released object.
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same subscription steps as the other add accessors, with the handler stored in the
        /// helper's IncorrectSymbol field.
        /// </summary>
        public void add_IncorrectSymbol(_ICQGCELInstrumentEvents_IncorrectSymbolEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _ICQGCELInstrumentEvents_SinkHelper _SinkHelper = new _ICQGCELInstrumentEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_SinkHelper, out pdwCookie);
                _SinkHelper.m_dwCookie = pdwCookie;
                _SinkHelper.m_IncorrectSymbolDelegate = value;
                this.m_aEventSinkHelpers.Add(((object)(_SinkHelper)));
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// A handler never added for this event, or already removed, matches no helper, and the
        /// loop ends with no change.
        /// </summary>
        public void remove_IncorrectSymbol(_ICQGCELInstrumentEvents_IncorrectSymbolEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            _ICQGCELInstrumentEvents_SinkHelper SinkHelper = ((_ICQGCELInstrumentEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if ((SinkHelper.m_IncorrectSymbolDelegate != null))
                            {
                                if (SinkHelper.m_IncorrectSymbolDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                                    // The list has already shrunk by one at this point. Comparing
                                    // the pre-removal count with 1 is what detects that it has
                                    // just become empty.
                                    if ((count <= 1))
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same subscription steps, with the handler in the CommodityInstrumentsResolved field. The
        /// lock keeps a concurrent remove from nulling the list between Init and Add.
        /// </summary>
        public void add_CommodityInstrumentsResolved(_ICQGCELInstrumentEvents_CommodityInstrumentsResolvedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _ICQGCELInstrumentEvents_SinkHelper _SinkHelper = new _ICQGCELInstrumentEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_SinkHelper, out pdwCookie);
                _SinkHelper.m_dwCookie = pdwCookie;
                _SinkHelper.m_CommodityInstrumentsResolvedDelegate = value;
                this.m_aEventSinkHelpers.Add(((object)(_SinkHelper)));
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Uses the same first-match scan and last-helper teardown as the other remove accessors,
        /// keyed on the CommodityInstrumentsResolved field.
        /// </summary>
        public void remove_CommodityInstrumentsResolved(_ICQGCELInstrumentEvents_CommodityInstrumentsResolvedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            _ICQGCELInstrumentEvents_SinkHelper SinkHelper = ((_ICQGCELInstrumentEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if ((SinkHelper.m_CommodityInstrumentsResolvedDelegate != null))
                            {
                                if (SinkHelper.m_CommodityInstrumentsResolvedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                                    if ((count <= 1))
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same subscription steps, with the handler stored in the InstrumentsGroupResolved field
        /// of a new helper.
        /// </summary>
        public void add_InstrumentsGroupResolved(_ICQGCELInstrumentEvents_InstrumentsGroupResolvedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _ICQGCELInstrumentEvents_SinkHelper _SinkHelper = new _ICQGCELInstrumentEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_SinkHelper, out pdwCookie);
                _SinkHelper.m_dwCookie = pdwCookie;
                _SinkHelper.m_InstrumentsGroupResolvedDelegate = value;
                this.m_aEventSinkHelpers.Add(((object)(_SinkHelper)));
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes at most one InstrumentsGroupResolved subscription per call, even when several
        /// helpers hold equal delegates.
        /// </summary>
        public void remove_InstrumentsGroupResolved(_ICQGCELInstrumentEvents_InstrumentsGroupResolvedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            _ICQGCELInstrumentEvents_SinkHelper SinkHelper = ((_ICQGCELInstrumentEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if ((SinkHelper.m_InstrumentsGroupResolvedDelegate != null))
                            {
                                if (SinkHelper.m_InstrumentsGroupResolvedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                                    if ((count <= 1))
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same subscription steps, with the handler stored in the InstrumentsGroupChanged field of
        /// a new helper.
        /// </summary>
        public void add_InstrumentsGroupChanged(_ICQGCELInstrumentEvents_InstrumentsGroupChangedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _ICQGCELInstrumentEvents_SinkHelper _SinkHelper = new _ICQGCELInstrumentEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_SinkHelper, out pdwCookie);
                _SinkHelper.m_dwCookie = pdwCookie;
                _SinkHelper.m_InstrumentsGroupChangedDelegate = value;
                this.m_aEventSinkHelpers.Add(((object)(_SinkHelper)));
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Follows the same first-match removal as the other accessors. After teardown both fields
        /// are null, and a later remove returns at the list null check.
        /// </summary>
        public void remove_InstrumentsGroupChanged(_ICQGCELInstrumentEvents_InstrumentsGroupChangedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            _ICQGCELInstrumentEvents_SinkHelper SinkHelper = ((_ICQGCELInstrumentEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if ((SinkHelper.m_InstrumentsGroupChangedDelegate != null))
                            {
                                if (SinkHelper.m_InstrumentsGroupChangedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                                    if ((count <= 1))
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// pContainer is cast to IConnectionPointContainer here, so an object that does not support
        /// it fails with InvalidCastException at construction rather than at the first add. No
        /// connection point is looked up until a handler is added.
        /// </summary>
        public _ICQGCELInstrumentEvents_EventProvider(object pContainer)
        {
            // trackResurrection is false, so the reference stops tracking the container once it is
            // finalised.
            this.m_wkConnectionPointContainer = new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(pContainer)), false);
        }
        
        public void Dispose()
        {
            // Invokes Finalize through reflection on this instance. Reflection calls a virtual
            // method through its override, so any finalizer the provider defines runs now.
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            // Keeps the garbage collector from running finalization a second time after Dispose
            // has already run it.
            System.GC.SuppressFinalize(this);
        }
    }
}
