/*
 * Lets .NET callers subscribe and unsubscribe delegates for COM events through a connection point,
 * with one add/remove pair per event, and every pair works the same way under a lock on the
 * provider instance. Each add calls Init when no connection point is held. It then wraps the
 * delegate in a new _ICQGCELEvents_SinkHelper, registers that helper with Advise, and keeps the
 * helper and its cookie in m_aEventSinkHelpers. Each remove searches that shared list for the
 * first helper whose slot for that event equals the given delegate, drops it, and calls Unadvise
 * with its cookie. When the last helper of any kind goes, the connection point is released and
 * both fields are cleared, so the next add starts again with Init.
 */
namespace QUAREVIA
{
    using System;
    using System.Runtime.InteropServices;
    
    #pragma warning disable 108
    
    
    internal sealed partial class _ICQGCELEvents_EventProvider : _ICQGCELEvents_Event, System.IDisposable
    {
        
        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_OnQueryProgressEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_OnQueryProgress(_ICQGCELEvents_OnQueryProgressEventHandler ahDelegate)
        {
            // Each call creates its own sink helper, so every Advise below gets its own COM sink
            // object and its own cookie.
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            // Monitor.Enter with a ref flag sets a_LockTaken to true only once the lock is
            // actually held, so the finally block never calls Exit on a lock this call did not
            // acquire.
            bool a_LockTaken = false;
            try
            {
                // The lock is the provider instance itself, and every add and remove method here
                // takes the same one, so the shared list and connection point are never changed by
                // two subscriptions at once.
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // A null connection point means either that nothing has been subscribed yet or
                // that the last removal released everything. The lines after Init dereference both
                // m_ConnectionPoint and m_aEventSinkHelpers, so Init must leave both set.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // Advise hands the helper to the COM source as a sink and returns a cookie that
                // names this connection. If Advise throws, the helper never reaches the list and
                // the finally block still releases the lock.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                // The cookie is kept on the helper because remove_OnQueryProgress passes it to
                // Unadvise, which is the only way this connection can be torn down later.
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Only the OnQueryProgress slot is set here, and remove_OnQueryProgress finds the
                // helper by comparing that slot alone. Adding the same delegate twice gives two
                // helpers and two advised connections.
                a_EventSinkHelper.m_OnQueryProgressDelegate = ahDelegate;
                // The helper joins one list shared by every event kind. The length of that list
                // later decides when the connection point is released.
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_OnQueryProgressEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_OnQueryProgress(_ICQGCELEvents_OnQueryProgressEventHandler ahDelegate)
        {
            // Uses the same lock guard as the add methods, so the whole search and removal run
            // while the instance lock is held.
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // A null list means nothing is subscribed, or everything was released after the
                // last removal. Removing an unknown or already removed delegate then does nothing
                // and raises no error.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    // The count is read once, before the loop. It counts helpers of all event
                    // kinds, not only OnQueryProgress ones.
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    // Guards the do-while, which would otherwise read index 0 of an empty list
                    // before testing its condition.
                    if ((0 < a_Count))
                    {
                        do
                        {
                            // The list holds its items untyped, so each one is cast back to the
                            // sink helper type before its slots are read.
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // The null test skips helpers advised for other events, whose
                            // OnQueryProgress slot is not set, and it keeps Equals from being
                            // called on null. Delegate equality compares target and method, so a
                            // new delegate built from the same method on the same object still
                            // matches.
                            if (((a_EventSinkHelper.m_OnQueryProgressDelegate != null) 
                                        && a_EventSinkHelper.m_OnQueryProgressDelegate.Equals(ahDelegate)))
                            {
                                // The helper leaves the shared list before Unadvise is called on
                                // its cookie.
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                // The saved cookie tells the connection point which advised sink
                                // to drop, so COM stops delivering events to this helper.
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // a_Count is the size before RemoveAt, so 1 means the list is now
                                // empty. Example: with one OnQueryProgress helper and one
                                // TicksAdded helper, a_Count is 2, so removing the first keeps the
                                // connection point. Removing the TicksAdded one afterwards sees
                                // a_Count 1 and releases it.
                                if ((a_Count == 1))
                                {
                                    // ReleaseComObject drops the runtime callable wrapper's
                                    // reference to the connection point at once rather than
                                    // leaving that to garbage collection.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    // Clearing both fields returns the provider to its starting
                                    // state. The null connection point is what makes the next add
                                    // call Init again.
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Stops at the first match. RemoveAt has shifted the later items
                                // down and a_Count is now stale, so going on would skip an item or
                                // index past the end. A delegate added twice therefore needs two
                                // removes.
                                break;
                            }
                            // The index advances only when the current helper did not match.
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_OrderChangedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_OrderChanged(_ICQGCELEvents_OrderChangedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                // Takes the same instance lock as the OnQueryProgress methods, so an OrderChanged
                // subscription cannot interleave with a removal that is releasing the connection
                // point.
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // Example: if an earlier remove saw a_Count 1 and released everything,
                // m_ConnectionPoint is null here, and Init rebuilds the connection point and list
                // before this helper is advised.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // Each OrderChanged subscription gets its own advised connection. Two handlers
                // mean two cookies and two sinks on the COM side.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Sets only the OrderChanged slot, and remove_OrderChanged matches helpers on that
                // slot alone.
                a_EventSinkHelper.m_OrderChangedDelegate = ahDelegate;
                // The helper is added only after Advise returns, so every helper this method puts
                // in the list already has a cookie.
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_OrderChangedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_OrderChanged(_ICQGCELEvents_OrderChangedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // Returns with no effect when the list has been cleared, which includes the case
                // where OrderChanged was never added.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    // Takes a snapshot of the helper count across every event kind. The snapshot
                    // serves both as the loop bound and for the release test below.
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Matches the first helper whose OrderChanged slot equals ahDelegate.
                            // A null ahDelegate never matches, because null slots are skipped and
                            // a non-null delegate never equals null.
                            if (((a_EventSinkHelper.m_OrderChangedDelegate != null) 
                                        && a_EventSinkHelper.m_OrderChangedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                // Unadvise uses the cookie that add_OrderChanged saved on this
                                // same helper.
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // Example: if OrderChanged, TicksResolved and TimedBarsAdded
                                // helpers are registered, a_Count is 3, so this branch is skipped
                                // and the connection point stays alive for the other two.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Leaves the loop at once. A second equal OrderChanged delegate,
                                // if one was added, stays subscribed until another remove call.
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_DataSourcesResolvedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_DataSourcesResolved(_ICQGCELEvents_DataSourcesResolvedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                // The lock is taken before the null test, so checking for a connection point and
                // calling Init happen as one step, and two concurrent first subscriptions cannot
                // both run Init.
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                // A new helper is made on every call and none is reused from the list, even when
                // another helper already holds a DataSourcesResolved delegate.
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                // The cookie is stored before the helper enters the list, so any helper a remove
                // method can reach already carries its cookie.
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                a_EventSinkHelper.m_DataSourcesResolvedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                // Releases the lock whether the method returns normally or Init, Advise or Add
                // throws.
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_DataSourcesResolvedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_DataSourcesResolved(_ICQGCELEvents_DataSourcesResolvedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // The null test runs under the lock, so the list cannot be cleared by another
                // removal between this check and the loop.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Helpers are searched in the order they were added, so with two equal
                            // DataSourcesResolved delegates the earlier one is removed first.
                            if (((a_EventSinkHelper.m_DataSourcesResolvedDelegate != null) 
                                        && a_EventSinkHelper.m_DataSourcesResolvedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // Tests the count taken before removal, not the list's current
                                // Count, which after RemoveAt is already one lower. Both tests
                                // pick the same case, where the list has just become empty.
                                if ((a_Count == 1))
                                {
                                    // Releasing while the lock is held means no add method can
                                    // advise a new helper on a connection point that is being
                                    // released.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    // With the list set to null, later remove calls stop at the
                                    // null test above until an add calls Init again.
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            // Example: with a_Count 3 and the match at index 2, the loop checks
                            // indices 0, 1 and 2 and ends by break. With no match, a_I reaches 3,
                            // the while condition ends the loop, and nothing changes.
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_DataSourceSymbolsResolvedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_DataSourceSymbolsResolved(_ICQGCELEvents_DataSourceSymbolsResolvedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // For DataSourceSymbolsResolved, as for every event here, a subscription is the
                // first thing that sets up the connection point. Nothing is advised until some add
                // method runs.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // Advise is called while the lock is held, so the cookie and the list entry for
                // this helper are recorded before any other thread can try to remove it.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Only the DataSourceSymbolsResolved slot receives the delegate, which ties this
                // helper to remove_DataSourceSymbolsResolved alone.
                a_EventSinkHelper.m_DataSourceSymbolsResolvedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_DataSourceSymbolsResolvedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_DataSourceSymbolsResolved(_ICQGCELEvents_DataSourceSymbolsResolvedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // Calling this remove before any add, or after everything was released, finds a
                // null list and returns.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // The slot checked is DataSourceSymbolsResolved, so a helper holding a
                            // delegate for another event is passed over even when this delegate
                            // refers to the same method.
                            if (((a_EventSinkHelper.m_DataSourceSymbolsResolvedDelegate != null) 
                                        && a_EventSinkHelper.m_DataSourceSymbolsResolvedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                // Unadvise happens for this helper only. Other helpers keep their
                                // own advised connections on the same connection point.
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // Example: two DataSourceSymbolsResolved subscriptions give
                                // a_Count 2. The first removal keeps the connection point, and the
                                // second sees a_Count 1 and releases it.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_CustomSessionsResolvedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_CustomSessionsResolved(_ICQGCELEvents_CustomSessionsResolvedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // Init runs at most once for each period of active subscriptions, because it
                    // runs only when a removal has cleared the connection point or at the start.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // The out cookie overwrites the zero set just above. The helper stores the value
                // Advise returned, not that zero.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Only the CustomSessionsResolved slot is set, so this helper is found only by
                // remove_CustomSessionsResolved.
                a_EventSinkHelper.m_CustomSessionsResolvedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_CustomSessionsResolvedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_CustomSessionsResolved(_ICQGCELEvents_CustomSessionsResolvedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // When this check fails, the method returns without calling Unadvise.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // A multicast delegate matches only a delegate with an equal
                            // invocation list. Removing one handler out of a combined delegate
                            // that was added as a whole finds no match here.
                            if (((a_EventSinkHelper.m_CustomSessionsResolvedDelegate != null) 
                                        && a_EventSinkHelper.m_CustomSessionsResolvedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                // The helper is already out of the list when Unadvise runs, so it
                                // cannot be matched again by a later remove.
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // Only the last helper of any event kind triggers the release.
                                // Removing CustomSessionsResolved while TicksAdded handlers remain
                                // keeps the connection point open for them.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_TradableCommoditiesResolvedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_TradableCommoditiesResolved(_ICQGCELEvents_TradableCommoditiesResolvedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // The connection point is created lazily, so a provider that never receives a
                    // subscription never calls Init.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // If this Advise fails, the TradableCommoditiesResolved delegate is not subscribed
                // and the list keeps its previous contents.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // The delegate goes into the TradableCommoditiesResolved slot, the only slot
                // remove_TradableCommoditiesResolved checks.
                a_EventSinkHelper.m_TradableCommoditiesResolvedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_TradableCommoditiesResolvedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_TradableCommoditiesResolved(_ICQGCELEvents_TradableCommoditiesResolvedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // A missing list means there is nothing to unadvise, so the method returns.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Only helpers with a non-null TradableCommoditiesResolved slot are
                            // compared. Helpers made for other events fail the null test and are
                            // skipped.
                            if (((a_EventSinkHelper.m_TradableCommoditiesResolvedDelegate != null) 
                                        && a_EventSinkHelper.m_TradableCommoditiesResolvedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // Example: a single TradableCommoditiesResolved subscription is
                                // the whole list, so a_Count is 1 and this removal also releases
                                // the connection point.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // The break ends the search because the list was just shortened
                                // while a_Count still holds the old size.
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_TicksResolvedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_TicksResolved(_ICQGCELEvents_TicksResolvedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // When a previous release left both fields null, Init recreates them here, so
                    // subscribing again after removing every handler works the same way as the
                    // first time.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // Each TicksResolved handler is advised separately. The COM source sees one sink
                // per handler, not one shared sink.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Stores the delegate in the TicksResolved slot, which remove_TicksResolved
                // compares by delegate equality.
                a_EventSinkHelper.m_TicksResolvedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_TicksResolvedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_TicksResolved(_ICQGCELEvents_TicksResolvedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // When the list is null, the connection point is null too, because the release
                // branch clears both together.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Searches for the TicksResolved slot only. The loop visits at most
                            // a_Count helpers.
                            if (((a_EventSinkHelper.m_TicksResolvedDelegate != null) 
                                        && a_EventSinkHelper.m_TicksResolvedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                // Uses the cookie stored when this helper was advised by
                                // add_TicksResolved.
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    // Dropping the list also drops the last reference this
                                    // provider holds to the removed helper.
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_TicksAddedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_TicksAdded(_ICQGCELEvents_TicksAddedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // This add follows the same path as the others: lock, optional Init, Advise,
                    // record the cookie, store the delegate, append the helper.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // The cookie Advise returns here is the value remove_TicksAdded later passes to
                // Unadvise for this subscription.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Only the TicksAdded slot is set on this helper.
                a_EventSinkHelper.m_TicksAddedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_TicksAddedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_TicksAdded(_ICQGCELEvents_TicksAddedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // Null list, no work: removing TicksAdded with nothing subscribed is harmless.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Example: a list of [TicksAdded A, TicksAdded B] with ahDelegate
                            // equal to B fails at index 0 on Equals and matches at index 1.
                            if (((a_EventSinkHelper.m_TicksAddedDelegate != null) 
                                        && a_EventSinkHelper.m_TicksAddedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // The release happens only when this helper was the last one in
                                // the shared list, whatever event it served.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Only one TicksAdded helper is removed per call, even if more
                                // equal ones remain.
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_TimedBarsResolvedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_TimedBarsResolved(_ICQGCELEvents_TimedBarsResolvedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // Both fields are rebuilt here only when the connection point is null, and a
                    // non-null connection point is reused together with its existing list.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // Advising inside the lock keeps the connection point from being released by a
                // concurrent remove in the middle of this call.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // The TimedBarsResolved slot is the only one this method fills.
                a_EventSinkHelper.m_TimedBarsResolvedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_TimedBarsResolvedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_TimedBarsResolved(_ICQGCELEvents_TimedBarsResolvedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // Returns without effect when no helpers are held at all.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Null TimedBarsResolved slots are skipped, which covers every helper
                            // added by another event's add method.
                            if (((a_EventSinkHelper.m_TimedBarsResolvedDelegate != null) 
                                        && a_EventSinkHelper.m_TimedBarsResolvedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                // After this call, COM stops delivering to this helper's sink, and
                                // the helper is no longer referenced by the list.
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // Example: with helpers for TimedBarsResolved, TimedBarsAdded and
                                // TimedBarsUpdated, a_Count is 3, so removing one keeps the
                                // connection point for the other two.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_TimedBarsAddedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_TimedBarsAdded(_ICQGCELEvents_TimedBarsAddedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // Init is called under the lock held by this method, since the lock was taken
                    // just before.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // Each TimedBarsAdded handler gets a distinct cookie from Advise, and that cookie
                // is what separates two subscriptions of the same delegate.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // The TimedBarsAdded slot is set, and it is what remove_TimedBarsAdded searches
                // for.
                a_EventSinkHelper.m_TimedBarsAddedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_TimedBarsAddedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_TimedBarsAdded(_ICQGCELEvents_TimedBarsAddedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // An empty state, shown by the null list, ends the method before any indexing.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // The comparison uses delegate equality, not reference identity, so
                            // the caller need not pass the same delegate instance that was added.
                            if (((a_EventSinkHelper.m_TimedBarsAddedDelegate != null) 
                                        && a_EventSinkHelper.m_TimedBarsAddedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // The list had exactly one helper before RemoveAt, so it is now
                                // empty and the connection point can go.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // After the break, the finally block releases the lock and the
                                // method returns.
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_TimedBarsUpdatedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_TimedBarsUpdated(_ICQGCELEvents_TimedBarsUpdatedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // The first TimedBarsUpdated subscription on a fresh provider takes this
                    // branch, and later subscriptions skip it while any helper remains.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // The helper is advised before being listed, so a failed Advise leaves no
                // half-registered entry behind.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Only the TimedBarsUpdated slot receives the delegate.
                a_EventSinkHelper.m_TimedBarsUpdatedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_TimedBarsUpdatedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_TimedBarsUpdated(_ICQGCELEvents_TimedBarsUpdatedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // Returns quietly when nothing is subscribed.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Matches the first helper whose TimedBarsUpdated slot equals
                            // ahDelegate, taking helpers in list order.
                            if (((a_EventSinkHelper.m_TimedBarsUpdatedDelegate != null) 
                                        && a_EventSinkHelper.m_TimedBarsUpdatedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // Example: a_Count 1 here means this TimedBarsUpdated handler was
                                // the only subscription of any kind, so the wrapper is released
                                // and both fields are cleared.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_ConstantVolumeBarsResolvedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_ConstantVolumeBarsResolved(_ICQGCELEvents_ConstantVolumeBarsResolvedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // Called only while m_ConnectionPoint is null, so an existing connection point
                    // and its list are never replaced while helpers are advised on it.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // Registers the new helper for ConstantVolumeBarsResolved delivery under its own
                // cookie.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Sets the ConstantVolumeBarsResolved slot, which
                // remove_ConstantVolumeBarsResolved matches on.
                a_EventSinkHelper.m_ConstantVolumeBarsResolvedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_ConstantVolumeBarsResolvedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_ConstantVolumeBarsResolved(_ICQGCELEvents_ConstantVolumeBarsResolvedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // No list means there is no connection point to unadvise from, so the method does
                // nothing.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Helpers advised for other events have a null
                            // ConstantVolumeBarsResolved slot and fail this test without calling
                            // Equals.
                            if (((a_EventSinkHelper.m_ConstantVolumeBarsResolvedDelegate != null) 
                                        && a_EventSinkHelper.m_ConstantVolumeBarsResolvedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // Example: with one ConstantVolumeBarsResolved and one
                                // ConstantVolumeBarsAdded helper, removing either leaves a_Count 2
                                // at this test and keeps the connection point.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // One matching helper is removed per call, so an equal delegate
                                // added twice needs a second call.
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_ConstantVolumeBarsAddedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_ConstantVolumeBarsAdded(_ICQGCELEvents_ConstantVolumeBarsAddedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // Lazily sets up the connection point for the first subscription after
                    // construction or after a full release.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // The cookie from this Advise identifies the ConstantVolumeBarsAdded subscription
                // for the matching Unadvise.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Fills only the ConstantVolumeBarsAdded slot on the new helper.
                a_EventSinkHelper.m_ConstantVolumeBarsAddedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_ConstantVolumeBarsAddedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_ConstantVolumeBarsAdded(_ICQGCELEvents_ConstantVolumeBarsAddedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // Skips all work when there are no helpers.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Compares only the ConstantVolumeBarsAdded slot, so helpers for any
                            // other event are never removed by this method.
                            if (((a_EventSinkHelper.m_ConstantVolumeBarsAddedDelegate != null) 
                                        && a_EventSinkHelper.m_ConstantVolumeBarsAddedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // Released only when the shared list has become empty.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // The search must stop here because the list indices have shifted
                                // after RemoveAt.
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_ConstantVolumeBarsUpdatedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_ConstantVolumeBarsUpdated(_ICQGCELEvents_ConstantVolumeBarsUpdatedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // Ensures a connection point and list exist before Advise and Add use them.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // Advise is called once per ConstantVolumeBarsUpdated handler, even when the same
                // handler is already subscribed.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Only the ConstantVolumeBarsUpdated slot is set, which ties this helper to
                // remove_ConstantVolumeBarsUpdated.
                a_EventSinkHelper.m_ConstantVolumeBarsUpdatedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_ConstantVolumeBarsUpdatedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_ConstantVolumeBarsUpdated(_ICQGCELEvents_ConstantVolumeBarsUpdatedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // A cleared provider has nothing to remove, so the method returns.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Example: if ahDelegate matches no helper's ConstantVolumeBarsUpdated
                            // slot, a_I runs from 0 up to a_Count and the loop ends with the list
                            // and connection point unchanged.
                            if (((a_EventSinkHelper.m_ConstantVolumeBarsUpdatedDelegate != null) 
                                        && a_EventSinkHelper.m_ConstantVolumeBarsUpdatedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // The test uses the size taken before removal, so a value of 1
                                // means this removal emptied the list.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_PointAndFigureBarsResolvedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_PointAndFigureBarsResolved(_ICQGCELEvents_PointAndFigureBarsResolvedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // If every earlier subscription was removed, Init runs again here and gives
                    // the provider a new connection point.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // Advise yields a new cookie for this PointAndFigureBarsResolved helper.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Only the PointAndFigureBarsResolved slot is filled.
                a_EventSinkHelper.m_PointAndFigureBarsResolvedDelegate = ahDelegate;
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to remove their _ICQGCELEvents_PointAndFigureBarsResolvedEventHandler
        /// delegate from the event provider.
        /// </summary>
        public void remove_PointAndFigureBarsResolved(_ICQGCELEvents_PointAndFigureBarsResolvedEventHandler ahDelegate)
        {
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                // Returns at once when no helper list exists.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int a_Count;
                    int a_I;
                    _ICQGCELEvents_SinkHelper a_EventSinkHelper;
                    a_Count = this.m_aEventSinkHelpers.Count;
                    a_I = 0;
                    if ((0 < a_Count))
                    {
                        do
                        {
                            a_EventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[a_I]));
                            // Finds the first PointAndFigureBarsResolved helper equal to
                            // ahDelegate. If none matches, nothing is unadvised.
                            if (((a_EventSinkHelper.m_PointAndFigureBarsResolvedDelegate != null) 
                                        && a_EventSinkHelper.m_PointAndFigureBarsResolvedDelegate.Equals(ahDelegate)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(a_I);
                                this.m_ConnectionPoint.Unadvise(a_EventSinkHelper.m_dwCookie);
                                // Example: a single PointAndFigureBarsResolved subscription gives
                                // a_Count 1, so removing it releases the connection point and
                                // clears both fields.
                                if ((a_Count == 1))
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Ends the search after one removal, because the list was modified
                                // under the loop.
                                break;
                            }
                            a_I = (a_I + 1);
                        }
                        while ((a_I < a_Count));
                    }
                }
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Client calls this method to add their _ICQGCELEvents_PointAndFigureBarsAddedEventHandler
        /// delegate to the event provider.
        /// </summary>
        public void add_PointAndFigureBarsAdded(_ICQGCELEvents_PointAndFigureBarsAddedEventHandler ahDelegate)
        {
            _ICQGCELEvents_SinkHelper a_EventSinkHelper;
            int a_Cookie;
            bool a_LockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref a_LockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    // Like every add here, this one creates the connection point on demand before
                    // it registers a sink.
                    this.Init();
                }
                a_EventSinkHelper = new _ICQGCELEvents_SinkHelper();
                a_Cookie = 0;
                // Registers this helper with the connection point, and the returned cookie is kept
                // on the helper for a later Unadvise.
                this.m_ConnectionPoint.Advise(a_EventSinkHelper, out a_Cookie);
                a_EventSinkHelper.m_dwCookie = a_Cookie;
                // Sets the PointAndFigureBarsAdded slot, which is the only delegate this helper
                // carries from this method.
                a_EventSinkHelper.m_PointAndFigureBarsAddedDelegate = ahDelegate;
                // The helper is appended to the shared list, where it adds to the count that
                // decides when a removal releases the connection point.
                this.m_aEventSinkHelpers.Add(a_EventSinkHelper);
            }
            finally
            {
                if (a_LockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
    }
}
#pragma warning restore 108
