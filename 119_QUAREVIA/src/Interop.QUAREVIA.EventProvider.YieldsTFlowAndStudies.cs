/*
 * Lets .NET code attach and detach handlers for many COM events, giving each subscription its own
 * _ICQGCELEvents_SinkHelper registered on a shared COM connection point. Every add method locks
 * the instance and calls Init when m_ConnectionPoint is null. It then advises a new helper, stores
 * the returned cookie and the handler in that helper, and appends the helper to
 * m_aEventSinkHelpers. Every remove method, under the same lock, finds the first helper whose
 * field for that event equals the handler, takes it out of the list and unadvises its cookie. When
 * that helper was the only entry in the list, the connection point is released and both shared
 * fields are set to null, so the next add starts again from Init.
 */
namespace QUAREVIA {
    
    
    internal sealed partial class _ICQGCELEvents_EventProvider : _ICQGCELEvents_Event, System.IDisposable {
        
#pragma warning disable 1591

        /// <summary>
        /// Detaches a handler by scanning the shared helper list for the first entry whose
        /// PointAndFigureBarsAdded field equals it. A handler that was never added, or a list that
        /// is already null, leaves everything unchanged. Only one entry is removed per call, so a
        /// handler that was added twice needs two calls.
        /// </summary>
        public void remove_PointAndFigureBarsAdded(_ICQGCELEvents_PointAndFigureBarsAddedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            // Every add and remove method here takes the monitor of this same instance, so list
            // changes, Advise and Unadvise from different methods never interleave. The finally
            // block releases the monitor even when a COM call throws.
            System.Threading.Monitor.Enter(this);
            try {
                // A null list means the provider holds no subscriptions and has no connection
                // point, either because none was ever set up or because the last one was released,
                // so there is nothing to remove.
                if ((this.m_aEventSinkHelpers != null)) {
                    // The count is read once, before any removal. It covers helpers for every
                    // event kind and not just this one, because all subscriptions share one list.
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    // A do-while body runs at least once, so this guard stops it from indexing an
                    // empty list. If the list exists but has no entries, the method returns
                    // without touching the connection point.
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            // The add methods set only one delegate field on each helper, so each
                            // list entry stands for exactly one subscription to one event.
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            // The null check steps over helpers that belong to other events.
                            // Delegate Equals compares the target object and the method, so a
                            // separately created delegate for the same method on the same object
                            // also matches. A null handler matches nothing, because Equals(null)
                            // is false.
                            if (((aEventSinkHelper.m_PointAndFigureBarsAddedDelegate != null) 
                                        && aEventSinkHelper.m_PointAndFigureBarsAddedDelegate.Equals(a))) {
                                // The entry is removed before Unadvise. Because the loop breaks
                                // right after a match, the index shift caused by RemoveAt can
                                // never make the walk skip an entry.
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                // The cookie saved when the helper was advised identifies exactly
                                // this sink on the connection point, so only this one subscription
                                // stops receiving calls.
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                // This compares the count taken before RemoveAt. With 3 helpers
                                // and a match at index 1, 3 > 1, so the method stops here: 2
                                // helpers remain and the connection point stays in place.
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // This is reached only when the count was 1, meaning the list is
                                // now empty. ReleaseComObject drops the runtime wrapper's
                                // reference to the connection point.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                // Nulling both fields puts the provider back in its starting
                                // state. Every add method detects this through the null connection
                                // point and rebuilds it with Init.
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            // There is no match at this index. When the walker reaches the count,
                            // the loop ends and nothing has been removed.
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Attaches a handler by registering a brand-new sink helper with the connection point.
        /// Every call creates its own helper and cookie, so adding the same handler twice gives two
        /// separate advises and two list entries.
        /// </summary>
        public void add_PointAndFigureBarsUpdated(_ICQGCELEvents_PointAndFigureBarsUpdatedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            // This is the same instance monitor that every remove method takes, so Init, Advise
            // and the list append look like one step to them.
            System.Threading.Monitor.Enter(this);
            try {
                // The connection point is null before the first subscription and again after the
                // last one has been removed, so this is where the provider is set up again. The
                // lines after this use m_ConnectionPoint and m_aEventSinkHelpers straight after
                // Init.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // Advise hands the helper to the COM source and returns a cookie through the out
                // parameter. If Advise throws, the helper is never stored or listed, and the
                // finally block still releases the lock.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                // The cookie has to be kept on the helper because it is the only key the remove
                // methods pass to Unadvise.
                aSinkHelper.m_dwCookie = aAdviseCookie;
                // Only this one delegate field is filled in, and that is how the remove methods
                // tell which event a helper belongs to.
                aSinkHelper.m_PointAndFigureBarsUpdatedDelegate = a;
                // The append comes last, so the list holds only helpers that were successfully
                // advised.
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Works like the other remove methods but matches on the PointAndFigureBarsUpdated field.
        /// Helpers for other events in the same list are passed over, because that field is null on
        /// them.
        /// </summary>
        public void remove_PointAndFigureBarsUpdated(_ICQGCELEvents_PointAndFigureBarsUpdatedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    // Example: the list holds a YieldsAdded helper at index 0 and this handler's
                    // helper at index 1. The count is 2; index 0 fails the null check and index 1
                    // is removed. That leaves one helper, and the connection point stays advised
                    // for YieldsAdded.
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            // The match takes the first equal delegate in list order, which is the
                            // oldest remaining subscription of this handler to this event.
                            if (((aEventSinkHelper.m_PointAndFigureBarsUpdatedDelegate != null) 
                                        && aEventSinkHelper.m_PointAndFigureBarsUpdatedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                // Any other helper still in the list, for whatever event, keeps
                                // the shared connection point alive.
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // A count of 1 here means the list is now empty, so the shared
                                // connection point is released.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Follows the same subscription sequence as the other add methods and stores the handler
        /// in the YieldsResolved field of a fresh helper.
        /// </summary>
        public void add_YieldsResolved(_ICQGCELEvents_YieldsResolvedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // The first subscription of any event kind, or the first one after the list was
                // emptied, triggers Init here.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // Advise overwrites the zero placed in the cookie variable just before this call,
                // writing the real value through its out parameter.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                // The handler is stored only after Advise has returned. If a call from the source
                // arrived in that gap, it would find this field still empty.
                aSinkHelper.m_YieldsResolvedDelegate = a;
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes at most one subscription of this handler. A helper that holds the same handler
        /// for a different event has a null YieldsResolved field and is left untouched.
        /// </summary>
        public void remove_YieldsResolved(_ICQGCELEvents_YieldsResolvedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    // Example of a miss: the count is 3 and no helper matches. The walker visits
                    // 0, 1 and 2, stops at 3, and the list and connection point are unchanged.
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            if (((aEventSinkHelper.m_YieldsResolvedDelegate != null) 
                                        && aEventSinkHelper.m_YieldsResolvedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                // When other subscriptions remain, only this helper's advise is
                                // dropped.
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // ReleaseComObject is called only when no helper remains for any
                                // event. Removing the last handler of one event therefore does not
                                // detach the other events.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a handler for YieldsAdded. There is no check for an earlier identical
        /// subscription, so repeated adds stack up as separate entries.
        /// </summary>
        public void add_YieldsAdded(_ICQGCELEvents_YieldsAddedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // Init runs inside the lock. Two threads adding at the same time therefore cannot
                // both see a null connection point and both initialise it.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // The helper object itself is the sink passed to the connection point, and the
                // returned cookie ties this advise to it.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                aSinkHelper.m_YieldsAddedDelegate = a;
                // After this line the helper can be found by remove_YieldsAdded through its
                // YieldsAdded field.
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one YieldsAdded registration. Example: handler H was added twice, giving
        /// [h1, h2]. The first call sees count 2, removes h1 and stops. The second call sees count
        /// 1, removes h2 and then releases the connection point.
        /// </summary>
        public void remove_YieldsAdded(_ICQGCELEvents_YieldsAddedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                // This check comes before Count is read, because after a full release the list
                // field is null rather than empty.
                if ((this.m_aEventSinkHelpers != null)) {
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            if (((aEventSinkHelper.m_YieldsAddedDelegate != null) 
                                        && aEventSinkHelper.m_YieldsAddedDelegate.Equals(a))) {
                                // RemoveAt shifts later entries down by one, which is harmless
                                // here because the walk ends on this match.
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                // A count above 1 means at least one entry is left after the
                                // removal, so the connection point is still in use.
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // With both fields null, the next add of any event calls Init
                                // before advising again.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Registers a YieldsUpdated handler with its own helper and cookie, following the same
        /// steps as every other add method.
        /// </summary>
        public void add_YieldsUpdated(_ICQGCELEvents_YieldsUpdatedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            // The monitor is held across the COM Advise call, so a slow Advise holds up every
            // other add or remove on this instance until it returns.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // The cookie comes back only from this call, and without it this helper could not
                // be unadvised later.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                aSinkHelper.m_YieldsUpdatedDelegate = a;
                // The list grows by one entry per add, whatever the event, and the remove methods
                // use this shared count to decide when to release the connection point.
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Detaches one YieldsUpdated registration that matches the handler. Any other
        /// subscriptions of the same handler stay in place.
        /// </summary>
        public void remove_YieldsUpdated(_ICQGCELEvents_YieldsUpdatedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    // Example: there are 4 helpers and the match is at index 3. The walker steps
                    // through 0, 1 and 2, index 3 is removed, and because 4 > 1 the connection
                    // point is kept.
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            // Only helpers created by add_YieldsUpdated have this field set, so
                            // the scan ignores every other kind.
                            if (((aEventSinkHelper.m_YieldsUpdatedDelegate != null) 
                                        && aEventSinkHelper.m_YieldsUpdatedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                // Unadvise uses the cookie stored when the helper was advised. The
                                // list entry is already gone by the time this call is made.
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // The count of 1 was taken before RemoveAt, so reaching this line
                                // means the list has just become empty.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adds a TFlowBarsResolved subscription: lazy Init, Advise a new helper, record the cookie
        /// and the handler, then list the helper.
        /// </summary>
        public void add_TFlowBarsResolved(_ICQGCELEvents_TFlowBarsResolvedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // After a full release by any remove method, this check sees null again and
                // rebuilds the connection point.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // This registers the new sink with the COM source, and the returned cookie is what
                // later identifies it.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                // This handler is the only delegate held by the new helper.
                aSinkHelper.m_TFlowBarsResolvedDelegate = a;
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the oldest TFlowBarsResolved entry equal to the handler. If a later entry holds
        /// the same handler, it stays subscribed.
        /// </summary>
        public void remove_TFlowBarsResolved(_ICQGCELEvents_TFlowBarsResolvedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    // The snapshot count bounds the walk. It is not re-read after RemoveAt because
                    // the loop never continues after a removal.
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            // Because the null check comes first, Equals is never called on a
                            // missing field.
                            if (((aEventSinkHelper.m_TFlowBarsResolvedDelegate != null) 
                                        && aEventSinkHelper.m_TFlowBarsResolvedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                // Example: with 2 helpers, removing one leaves one, so the method
                                // returns here and keeps the connection point.
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // This point is reached only with a starting count of exactly 1.
                                // The last subscription is gone, so the wrapper's reference is
                                // dropped.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a TFlowBarsAdded handler. Each call gets a separate helper, even when the
        /// same handler is passed again.
        /// </summary>
        public void add_TFlowBarsAdded(_ICQGCELEvents_TFlowBarsAddedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            // This lock pairs with the one in remove_TFlowBarsAdded, so an add and a remove never
            // see each other half-done.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // If Advise fails, the exception passes out of the method, and the list is left
                // without this helper.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                aSinkHelper.m_TFlowBarsAddedDelegate = a;
                // The helper is listed only after it has its cookie and its handler, so the remove
                // methods never meet a half-filled entry.
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one TFlowBarsAdded entry that matches the handler, unadvising it and
        /// releasing the connection point only when the list becomes empty.
        /// </summary>
        public void remove_TFlowBarsAdded(_ICQGCELEvents_TFlowBarsAddedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    // When the count is 0 the loop is skipped and the method just releases the
                    // lock.
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            if (((aEventSinkHelper.m_TFlowBarsAddedDelegate != null) 
                                        && aEventSinkHelper.m_TFlowBarsAddedDelegate.Equals(a))) {
                                // This drops the list's hold on the helper first, then tells the
                                // COM source to stop calling it.
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // A single remaining subscription was just removed, so the
                                // connection point is released here instead of being kept for
                                // later.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Attaches a TFlowBarsUpdated handler through a new helper advised on the shared
        /// connection point.
        /// </summary>
        public void add_TFlowBarsUpdated(_ICQGCELEvents_TFlowBarsUpdatedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // Init is reached here only when no subscription of any kind is active.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                // The cookie is written to the helper straight away, so that
                // remove_TFlowBarsUpdated can later hand it to Unadvise.
                aSinkHelper.m_dwCookie = aAdviseCookie;
                aSinkHelper.m_TFlowBarsUpdatedDelegate = a;
                // Appending increases the shared count that every remove method checks before it
                // releases the connection point.
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes one TFlowBarsUpdated subscription. Example: the list is [TFlowBarsAdded helper,
        /// TFlowBarsUpdated helper for H] and H is passed in. The count is 2 and index 1 is
        /// removed, so the TFlowBarsAdded subscription keeps the connection point.
        /// </summary>
        public void remove_TFlowBarsUpdated(_ICQGCELEvents_TFlowBarsUpdatedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            // Entries are read in list order from index 0, which is also the order
                            // in which they were added.
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            if (((aEventSinkHelper.m_TFlowBarsUpdatedDelegate != null) 
                                        && aEventSinkHelper.m_TFlowBarsUpdatedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                // The shared count includes helpers for other events, so this
                                // branch keeps the connection point while any subscription at all
                                // remains.
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // Clearing the list reference together with the connection point
                                // keeps the two fields consistent: either both are set, or both
                                // are null.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a CustomStudyDefinitionsResolved handler through the same lazy-init, Advise
        /// and append sequence as the other add methods.
        /// </summary>
        public void add_CustomStudyDefinitionsResolved(_ICQGCELEvents_CustomStudyDefinitionsResolvedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // If this is the first subscription since the provider was created or emptied, the
                // connection point is obtained through Init.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // Each Advise registers one more sink with the COM source. The source then calls
                // every registered helper, and each helper holds only its own handler.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                // The handler is stored on the helper in the field that
                // remove_CustomStudyDefinitionsResolved matches against.
                aSinkHelper.m_CustomStudyDefinitionsResolvedDelegate = a;
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Takes away the first CustomStudyDefinitionsResolved subscription equal to the handler,
        /// if one exists.
        /// </summary>
        public void remove_CustomStudyDefinitionsResolved(_ICQGCELEvents_CustomStudyDefinitionsResolvedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    // The count here is the total across all event kinds. Example: 1 helper for
                    // this event plus 2 for others gives a count of 3, so the removal will not
                    // release the connection point.
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            // Delegates built from different methods, or the same method on
                            // different objects, are not equal, so they do not match.
                            if (((aEventSinkHelper.m_CustomStudyDefinitionsResolvedDelegate != null) 
                                        && aEventSinkHelper.m_CustomStudyDefinitionsResolvedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // Reached with a starting count of 1, so no subscription of any
                                // kind is left after this removal.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adds a TradingSystemDefinitionsResolved handler, each call producing its own advised
        /// helper.
        /// </summary>
        public void add_TradingSystemDefinitionsResolved(_ICQGCELEvents_TradingSystemDefinitionsResolvedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            // Holding the instance monitor keeps Init and the list append atomic with respect to
            // concurrent remove calls.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // Advise is called on the connection point set up by Init, or on the one still
                // kept from earlier subscriptions.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                aSinkHelper.m_TradingSystemDefinitionsResolvedDelegate = a;
                // This list entry is the only record of the subscription, so the remove method
                // finds it through the stored handler alone.
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes one TradingSystemDefinitionsResolved subscription that matches the handler. If
        /// none matches, nothing changes.
        /// </summary>
        public void remove_TradingSystemDefinitionsResolved(_ICQGCELEvents_TradingSystemDefinitionsResolvedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    // This guard protects the do-while from running against a list with no
                    // entries.
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            // Helpers added for any other event have this field null and are
                            // skipped.
                            if (((aEventSinkHelper.m_TradingSystemDefinitionsResolvedDelegate != null) 
                                        && aEventSinkHelper.m_TradingSystemDefinitionsResolvedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                // Unadvise stops the COM source calling this helper, using the
                                // cookie that Advise returned earlier.
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // Only the removal of the sole remaining helper reaches this
                                // release.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Attaches a ConditionDefinitionsResolved handler following the shared add sequence.
        /// </summary>
        public void add_ConditionDefinitionsResolved(_ICQGCELEvents_ConditionDefinitionsResolvedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // A null connection point means either the first use or the state left by a full
                // release, and both cases go through Init.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // The out cookie returned here will be passed to Unadvise when this subscription
                // is removed.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                aSinkHelper.m_ConditionDefinitionsResolvedDelegate = a;
                // From this point the helper counts toward the total that decides when the
                // connection point is released.
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Detaches the first ConditionDefinitionsResolved entry equal to the handler.
        /// </summary>
        public void remove_ConditionDefinitionsResolved(_ICQGCELEvents_ConditionDefinitionsResolvedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    // Example: a count of 1 with a matching helper at index 0 means that entry is
                    // removed, then the connection point is released and both fields are nulled.
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            if (((aEventSinkHelper.m_ConditionDefinitionsResolvedDelegate != null) 
                                        && aEventSinkHelper.m_ConditionDefinitionsResolvedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                // The check uses the count from before RemoveAt. Reading the
                                // list's count after removal would be one smaller.
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // The list is discarded along with the connection point, and a
                                // later add gets both back through Init.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a QFormulaDefinitionsResolved handler on a freshly advised helper.
        /// </summary>
        public void add_QFormulaDefinitionsResolved(_ICQGCELEvents_QFormulaDefinitionsResolvedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // This is the single place in this method that sets up the connection point and
                // the helper list when they are missing.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // The helper is registered with the COM source before it is stored in the list.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                aSinkHelper.m_QFormulaDefinitionsResolvedDelegate = a;
                // The helper is listed only after Advise succeeds, so failed subscriptions never
                // appear in the list.
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes at most one QFormulaDefinitionsResolved subscription equal to the handler.
        /// </summary>
        public void remove_QFormulaDefinitionsResolved(_ICQGCELEvents_QFormulaDefinitionsResolvedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    // The snapshot count stays valid for the whole walk because nothing is removed
                    // until the matching index, where the loop stops.
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            // Delegate equality means an equal delegate built anew still detaches
                            // the earlier subscription.
                            if (((aEventSinkHelper.m_QFormulaDefinitionsResolvedDelegate != null) 
                                        && aEventSinkHelper.m_QFormulaDefinitionsResolvedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // Releasing the wrapper here, only after the list has emptied,
                                // keeps it available to every helper that is still active.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adds a CustomStudyResolved handler as a separate subscription with its own cookie.
        /// </summary>
        public void add_CustomStudyResolved(_ICQGCELEvents_CustomStudyResolvedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // Runs Init when this is the first subscription, or the first since a remove
                // method emptied the list.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // Each call advises its own helper, so two adds of the same handler produce two
                // cookies.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                // Only this field is set, which ties the helper to this event for the remove
                // method.
                aSinkHelper.m_CustomStudyResolvedDelegate = a;
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the earliest matching CustomStudyResolved entry and unadvises it.
        /// </summary>
        public void remove_CustomStudyResolved(_ICQGCELEvents_CustomStudyResolvedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    // With a count of 0 nothing is examined, and the connection point is left
                    // alone.
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            // Example: in the list [h1 for CustomStudyAdded, h2 for
                            // CustomStudyResolved], passing h2's handler skips h1 on the null
                            // check and matches h2 at index 1.
                            if (((aEventSinkHelper.m_CustomStudyResolvedDelegate != null) 
                                        && aEventSinkHelper.m_CustomStudyResolvedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                // At least one other subscription is still listed, so the
                                // connection point stays.
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Attaches a CustomStudyAdded handler through its own helper and cookie on the shared
        /// connection point.
        /// </summary>
        public void add_CustomStudyAdded(_ICQGCELEvents_CustomStudyAddedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // The null check and Init run under the lock, so only one thread sets the provider
                // up.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // If Advise throws here, no cookie is recorded and the helper is discarded without
                // being listed.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                aSinkHelper.m_CustomStudyAddedDelegate = a;
                // The list entry makes this subscription visible to remove_CustomStudyAdded and
                // adds to the shared count.
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Detaches one CustomStudyAdded subscription equal to the handler, leaving any duplicates
        /// subscribed.
        /// </summary>
        public void remove_CustomStudyAdded(_ICQGCELEvents_CustomStudyAddedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    // The do-while is entered only when at least one helper exists.
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            if (((aEventSinkHelper.m_CustomStudyAddedDelegate != null) 
                                        && aEventSinkHelper.m_CustomStudyAddedDelegate.Equals(a))) {
                                // Removing the entry before unadvising means the helper is no
                                // longer listed once the COM source stops calling it.
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // This point is reached only when this was the last subscription,
                                // so the connection point wrapper is released.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a CustomStudyUpdated handler with the same steps used by every add method in
        /// this class.
        /// </summary>
        public void add_CustomStudyUpdated(_ICQGCELEvents_CustomStudyUpdatedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // When the connection point is null, Init prepares it together with the list that
                // the lines below append to.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // The sink registered here is the new helper, not the handler itself.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                // Storing the handler after Advise gives the helper both pieces that removal
                // needs: the delegate to match and the cookie to unadvise.
                aSinkHelper.m_CustomStudyUpdatedDelegate = a;
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the first CustomStudyUpdated subscription equal to the handler and releases the
        /// connection point if nothing else remains.
        /// </summary>
        public void remove_CustomStudyUpdated(_ICQGCELEvents_CustomStudyUpdatedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    // Example: 5 helpers and no match means the walker runs from 0 to 4, stops at
                    // 5, and nothing changes.
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            if (((aEventSinkHelper.m_CustomStudyUpdatedDelegate != null) 
                                        && aEventSinkHelper.m_CustomStudyUpdatedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                if ((aEventSinkHelperCount > 1)) {
                                    // The other helpers still depend on the connection point, so
                                    // it is kept.
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // Both shared fields are nulled together, leaving the state in
                                // which the next add calls Init.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adds a ConditionResolved handler on a newly advised helper with its own cookie.
        /// </summary>
        public void add_ConditionResolved(_ICQGCELEvents_ConditionResolvedEventHandler a) {
            _ICQGCELEvents_SinkHelper aSinkHelper;
            int aAdviseCookie;
            System.Threading.Monitor.Enter(this);
            try {
                // Init runs only when no subscription is active, whether at first use or after a
                // full release.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                aSinkHelper = new _ICQGCELEvents_SinkHelper();
                aAdviseCookie = 0;
                // The cookie returned here is the key that remove_ConditionResolved later passes
                // to Unadvise.
                this.m_ConnectionPoint.Advise(aSinkHelper, out aAdviseCookie);
                aSinkHelper.m_dwCookie = aAdviseCookie;
                aSinkHelper.m_ConditionResolvedDelegate = a;
                // Appending makes the subscription removable and counts it toward keeping the
                // connection point alive.
                this.m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Detaches one ConditionResolved subscription matching the handler. A handler that is not
        /// found, or a list that is null, is ignored.
        /// </summary>
        public void remove_ConditionResolved(_ICQGCELEvents_ConditionResolvedEventHandler a) {
            int aEventSinkHelperWalker;
            int aEventSinkHelperCount;
            _ICQGCELEvents_SinkHelper aEventSinkHelper;
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    // The count spans all events sharing the list, and it decides below whether
                    // the connection point is released.
                    aEventSinkHelperCount = this.m_aEventSinkHelpers.Count;
                    aEventSinkHelperWalker = 0;
                    if ((0 < aEventSinkHelperCount)) {
                        do {
                            aEventSinkHelper = ((_ICQGCELEvents_SinkHelper)(this.m_aEventSinkHelpers[aEventSinkHelperWalker]));
                            if (((aEventSinkHelper.m_ConditionResolvedDelegate != null) 
                                        && aEventSinkHelper.m_ConditionResolvedDelegate.Equals(a))) {
                                this.m_aEventSinkHelpers.RemoveAt(aEventSinkHelperWalker);
                                // The stored cookie cancels only this helper's advise on the
                                // connection point.
                                this.m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                                if ((aEventSinkHelperCount > 1)) {
                                    break;
                                }
                                // With the starting count at 1, the list is now empty, so the
                                // connection point is released and both fields are reset.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            aEventSinkHelperWalker = (aEventSinkHelperWalker + 1);
                        }
                        while ((aEventSinkHelperWalker < aEventSinkHelperCount));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
#pragma warning restore 1591
    }
}
