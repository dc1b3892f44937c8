/*
 * Connects .NET event handlers to a COM connection point. Each add_ method subscribes one handler
 * by creating a sink helper, calling Advise on the connection point and storing the returned
 * cookie and the handler in that helper. Each remove_ method finds the first helper holding that
 * handler, drops it from the list and calls Unadvise with its cookie. The connection point is
 * looked up lazily by Init on the first add, through the container held by a weak reference, and
 * is released with Marshal.ReleaseComObject when the last helper of any event is removed. All
 * events share one helper list and one connection point, and every add and remove runs under
 * lock(this), so the list, the connection point and the lazy Init change one thread at a time.
 */
namespace QUAREVIA
{
    internal sealed partial class _ICQGCELEvents_EventProvider : _ICQGCELEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Weak reference to the object whose connection point is used. Init casts its Target to
        /// IConnectionPointContainer, so the target must still be alive and implement that
        /// interface whenever Init runs.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Sink helpers for every subscribed handler of every event kind, one helper per add call,
        /// each carrying its own Advise cookie and exactly one non-null delegate field. It is null
        /// before the first add and again after the last helper is removed, and remove_ methods
        /// treat null as nothing to remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Connection point found by Init. It is null before the first add and after the last
        /// removal releases it, and every add_ method tests it for null to decide whether Init must
        /// run first.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Looks up the connection point for the interface ID built from the byte array and starts
        /// an empty helper list. Only the add_ methods call it, inside their lock and only while
        /// m_ConnectionPoint is null. In the shown code the helper list is also null at those
        /// times, so replacing the list discards no helpers.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            // The Guid(byte[]) constructor needs exactly 16 bytes. FindConnectionPoint takes the
            // ID by ref, so it must be held in a local variable.
            System.Guid tmp = new System.Guid(new byte[]{ 252, 178, 126, 161, 140, 225, 34, 73, 167, 192, 107, 76, 7, 144, 47, 215 });
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref tmp, out pCP);
            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pCP;
            // The list is created only after FindConnectionPoint returns. If the lookup throws,
            // the list stays null and the calling add_ method fails before it reaches Advise.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
            return;
        }
        /// <summary>
        /// Subscribes one handler. A handler added twice gets two helpers and two Advise cookies,
        /// so it needs two matching removes to detach fully.
        /// </summary>
        public void add_ManualFillUpdateResolved(_ICQGCELEvents_ManualFillUpdateResolvedEventHandler value)
        {
            // The lock covers both the lazy Init and the list update. Without it, two first
            // subscribers could each run Init, and the later one would replace the list the
            // earlier one had just filled.
            lock (this)
            {
                // A null connection point means either no add has happened yet or the last helper
                // was removed and the connection point was released. In both cases it must be
                // found again before Advise.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A new helper is made for every subscription and is not shared. Its delegate
                // field for this event is the only one set, which is what lets the remove method
                // tell its helpers apart from those of other events.
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // Advise registers the helper as a sink and returns a cookie. If Advise throws,
                // the helper is never added to the list, so no remove can later Unadvise a cookie
                // that was never issued.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // The cookie is kept on the helper because Unadvise in the remove method needs
                // exactly this value to detach this one sink.
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ManualFillUpdateResolvedDelegate = value;
                // The helper goes into the shared list only after Advise has succeeded and both
                // the cookie and the handler are set.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Detaches the first helper, in add order, whose handler for this event equals value,
        /// using Delegate.Equals, which compares target and method. If nothing matches, the list is
        /// null, or value is null, nothing changes and no exception is raised.
        /// </summary>
        public void remove_ManualFillUpdateResolved(_ICQGCELEvents_ManualFillUpdateResolvedEventHandler value)
        {
            lock (this)
            {
                // A null list means there are no subscriptions at all, so without this check the
                // loop below would throw on a never-used or fully released provider.
                if (m_aEventSinkHelpers != null)
                {
                    // count is the size of the list before any removal. The loop removes at most
                    // one helper and then leaves through break, so the captured count is never
                    // used with shifted indexes.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        // Helpers for other events leave this delegate field null and are skipped.
                        // Example: with the list [helper for A on this event, helper for B on
                        // another event], removing B from this event compares only index 0, finds
                        // A, and removes nothing.
                        if (sinkHelper.m_ManualFillUpdateResolvedDelegate != null && sinkHelper.m_ManualFillUpdateResolvedDelegate.Equals(value))
                        {
                            // The helper is taken out of the list before Unadvise, so if Unadvise
                            // throws, the list no longer holds the helper.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // count == 1 means the list held a single helper, the one just
                            // removed, so no subscription of any event remains. Example: after
                            // adding handlers A and B, removing B runs with count 2 and keeps the
                            // connection point; removing A then runs with count 1 and releases it.
                            if (count == 1)
                            {
                                // Releases the runtime's reference to the connection point. Both
                                // fields are then set to null so the next add runs Init and gets a
                                // new connection point and a new empty list.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Only the first match is removed, so a handler subscribed twice keeps
                            // its second helper and its COM subscription after one remove.
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Follows the same Advise-then-record steps as the other add_ methods, storing value in
        /// the helper's ManualFillsResolved field. It shares the same helper list and connection
        /// point with every other event.
        /// </summary>
        public void add_ManualFillsResolved(_ICQGCELEvents_ManualFillsResolvedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // Advise may need the connection point found by Init above. The null check above
                // guarantees Init has run before this call.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ManualFillsResolvedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Matches only helpers whose ManualFillsResolved field is set. A handler added for another
        /// event with an equal delegate is not removed here.
        /// </summary>
        public void remove_ManualFillsResolved(_ICQGCELEvents_ManualFillsResolvedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_ManualFillsResolvedDelegate != null && sinkHelper.m_ManualFillsResolvedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // The count test counts helpers of all events, so this branch releases
                            // the connection point only if no helper of any kind is left.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes value for ManualFillChanged through its own helper and cookie. Each call
        /// produces a separate COM subscription, even for a handler that is already subscribed.
        /// </summary>
        public void add_ManualFillChanged(_ICQGCELEvents_ManualFillChangedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // The cookie from Advise is assigned to the helper before the helper is added to
                // the list, so every listed helper carries a cookie that Unadvise can use.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ManualFillChangedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Removes the earliest added helper holding this ManualFillChanged handler. After a full
        /// release has set the list to null, this method does nothing until a new add creates the
        /// list again.
        /// </summary>
        public void remove_ManualFillChanged(_ICQGCELEvents_ManualFillChangedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_ManualFillChangedDelegate != null && sinkHelper.m_ManualFillChangedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // If this was the only helper left, the connection point is released
                            // and both fields become null. A later add of any event runs Init
                            // again.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to AuthenticationStatusChanged. Like every add_ method here, it runs Init
        /// first if the connection point is currently null.
        /// </summary>
        public void add_AuthenticationStatusChanged(_ICQGCELEvents_AuthenticationStatusChangedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only this delegate field is set. The helper's other event fields stay null, so
                // remove methods for other events never match this helper.
                sinkHelper.m_AuthenticationStatusChangedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes an AuthenticationStatusChanged handler by matching the delegate stored in
        /// the helper's field with Delegate.Equals.
        /// </summary>
        public void remove_AuthenticationStatusChanged(_ICQGCELEvents_AuthenticationStatusChangedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_AuthenticationStatusChangedDelegate != null && sinkHelper.m_AuthenticationStatusChangedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Example: with three helpers of different events listed, count here
                            // is 3, so the connection point stays and only this helper's cookie is
                            // unadvised.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to PasswordChanged with a new helper and Advise cookie, under the same lock
        /// that guards the shared list.
        /// </summary>
        public void add_PasswordChanged(_ICQGCELEvents_PasswordChangedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PasswordChangedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes a PasswordChanged handler. The null-list check makes this a no-op on a
        /// provider that has never been subscribed to or has been fully released.
        /// </summary>
        public void remove_PasswordChanged(_ICQGCELEvents_PasswordChangedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_PasswordChangedDelegate != null && sinkHelper.m_PasswordChangedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Releasing here happens inside the lock, so no concurrent add can
                            // Advise on a connection point while it is being released.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to AdvancedStudyDefinitionsResolved. The connection point and list it uses
        /// are the same ones used by every other event in the class.
        /// </summary>
        public void add_AdvancedStudyDefinitionsResolved(_ICQGCELEvents_AdvancedStudyDefinitionsResolvedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_AdvancedStudyDefinitionsResolvedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes an AdvancedStudyDefinitionsResolved handler, removing at most one helper
        /// per call.
        /// </summary>
        public void remove_AdvancedStudyDefinitionsResolved(_ICQGCELEvents_AdvancedStudyDefinitionsResolvedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_AdvancedStudyDefinitionsResolvedDelegate != null && sinkHelper.m_AdvancedStudyDefinitionsResolvedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Reaching this test means a helper was just removed, so a count of 1
                            // before removal leaves the list empty.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to AdvancedStudyResolved. If Advise throws, no helper is listed and the state
        /// is unchanged, except that Init may already have created the connection point and an
        /// empty list.
        /// </summary>
        public void add_AdvancedStudyResolved(_ICQGCELEvents_AdvancedStudyResolvedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_AdvancedStudyResolvedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes an AdvancedStudyResolved handler. Helpers are searched in add order, and
        /// the search stops at the first equal delegate.
        /// </summary>
        public void remove_AdvancedStudyResolved(_ICQGCELEvents_AdvancedStudyResolvedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_AdvancedStudyResolvedDelegate != null && sinkHelper.m_AdvancedStudyResolvedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to AdvancedStudyAdded by the same steps: lazy Init, a new helper, Advise,
        /// then record the cookie and the handler before listing the helper.
        /// </summary>
        public void add_AdvancedStudyAdded(_ICQGCELEvents_AdvancedStudyAddedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_AdvancedStudyAddedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes an AdvancedStudyAdded handler. Passing a handler that was never added
        /// leaves the list and the connection point untouched.
        /// </summary>
        public void remove_AdvancedStudyAdded(_ICQGCELEvents_AdvancedStudyAddedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_AdvancedStudyAddedDelegate != null && sinkHelper.m_AdvancedStudyAddedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to AdvancedStudyUpdated. Each call adds one entry to the shared list, so the
        /// list length equals the number of live COM subscriptions across all events.
        /// </summary>
        public void add_AdvancedStudyUpdated(_ICQGCELEvents_AdvancedStudyUpdatedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_AdvancedStudyUpdatedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes an AdvancedStudyUpdated handler. The Unadvise cookie comes from the matched
        /// helper, not from any other subscription of the same handler.
        /// </summary>
        public void remove_AdvancedStudyUpdated(_ICQGCELEvents_AdvancedStudyUpdatedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_AdvancedStudyUpdatedDelegate != null && sinkHelper.m_AdvancedStudyUpdatedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to AdvancedStudyInserted through a new helper whose only set delegate is this
        /// event's field.
        /// </summary>
        public void add_AdvancedStudyInserted(_ICQGCELEvents_AdvancedStudyInsertedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_AdvancedStudyInsertedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes an AdvancedStudyInserted handler. A null value never matches, because
        /// Equals on a non-null delegate returns false for null.
        /// </summary>
        public void remove_AdvancedStudyInserted(_ICQGCELEvents_AdvancedStudyInsertedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_AdvancedStudyInsertedDelegate != null && sinkHelper.m_AdvancedStudyInsertedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to AdvancedStudyRemoved. The add happens under lock(this), so it cannot
        /// interleave with a concurrent remove that is releasing the connection point.
        /// </summary>
        public void add_AdvancedStudyRemoved(_ICQGCELEvents_AdvancedStudyRemovedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_AdvancedStudyRemovedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes an AdvancedStudyRemoved handler. The loop relies on break after RemoveAt,
        /// because later indexes shift down by one once an item is removed.
        /// </summary>
        public void remove_AdvancedStudyRemoved(_ICQGCELEvents_AdvancedStudyRemovedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_AdvancedStudyRemovedDelegate != null && sinkHelper.m_AdvancedStudyRemovedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to SubMinuteBarsResolved using the same lazy Init, Advise and cookie
        /// bookkeeping as the other add_ methods.
        /// </summary>
        public void add_SubMinuteBarsResolved(_ICQGCELEvents_SubMinuteBarsResolvedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_SubMinuteBarsResolvedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes a SubMinuteBarsResolved handler, matching only helpers whose
        /// SubMinuteBarsResolved field is non-null.
        /// </summary>
        public void remove_SubMinuteBarsResolved(_ICQGCELEvents_SubMinuteBarsResolvedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_SubMinuteBarsResolvedDelegate != null && sinkHelper.m_SubMinuteBarsResolvedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to SubMinuteBarsAdded. Adding after a full release works because the null
        /// connection point triggers Init, which creates a new list.
        /// </summary>
        public void add_SubMinuteBarsAdded(_ICQGCELEvents_SubMinuteBarsAddedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_SubMinuteBarsAddedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes a SubMinuteBarsAdded handler. The removed helper's cookie is unadvised even
        /// when other helpers remain, so only this one sink stops receiving calls.
        /// </summary>
        public void remove_SubMinuteBarsAdded(_ICQGCELEvents_SubMinuteBarsAddedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_SubMinuteBarsAddedDelegate != null && sinkHelper.m_SubMinuteBarsAddedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to SubMinuteBarsUpdated with its own helper and cookie, stored in the shared
        /// list after Advise succeeds.
        /// </summary>
        public void add_SubMinuteBarsUpdated(_ICQGCELEvents_SubMinuteBarsUpdatedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_SubMinuteBarsUpdatedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes a SubMinuteBarsUpdated handler. Example: after adding the same handler
        /// twice, the first remove detaches the helper at the lower index and the second remove
        /// detaches the other one.
        /// </summary>
        public void remove_SubMinuteBarsUpdated(_ICQGCELEvents_SubMinuteBarsUpdatedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_SubMinuteBarsUpdatedDelegate != null && sinkHelper.m_SubMinuteBarsUpdatedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes to SubMinuteBarsInserted. As with every add_ here, the handler is held by the
        /// helper in the list until a matching remove takes it out.
        /// </summary>
        public void add_SubMinuteBarsInserted(_ICQGCELEvents_SubMinuteBarsInsertedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_SubMinuteBarsInsertedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }
        /// <summary>
        /// Unsubscribes a SubMinuteBarsInserted handler. If it removes the last remaining helper of
        /// any event, it releases the connection point and nulls both fields.
        /// </summary>
        public void remove_SubMinuteBarsInserted(_ICQGCELEvents_SubMinuteBarsInsertedEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (sinkHelper.m_SubMinuteBarsInsertedDelegate != null && sinkHelper.m_SubMinuteBarsInsertedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Only when this removal empties the shared list is the connection
                            // point released. Otherwise the remaining helpers of other events keep
                            // it in use.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            return;
        }
    }
}
