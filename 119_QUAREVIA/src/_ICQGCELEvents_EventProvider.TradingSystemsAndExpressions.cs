/*
 * Connects .NET delegates to a COM connection point. Each add_ method takes the provider's lock
 * and calls Init when no connection point is held. It then creates a new
 * _ICQGCELEvents_SinkHelper, advises it to get a cookie, stores the cookie and the one delegate on
 * that helper, and appends the helper to m_aEventSinkHelpers. Each remove_ method scans that
 * shared list for the first helper whose field for the same event equals the given delegate,
 * removes it and unadvises its cookie. If that helper was the only entry, the connection point is
 * released and both fields are nulled, so the next add starts again from Init.
 */
namespace QUAREVIA
{
    internal sealed partial class _ICQGCELEvents_EventProvider : _ICQGCELEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Each call advises a new helper. Adding the same delegate twice therefore gives two
        /// helpers with two cookies, and the source keeps two subscriptions until each is removed
        /// separately.
        /// </summary>
        public void add_ConditionAdded(_ICQGCELEvents_ConditionAddedEventHandler value)
        {
            // Monitor.Enter with a ref flag sets lockTaken to true only once the lock is held. The
            // finally block therefore exits the monitor only when it was actually entered, even if
            // Enter itself is interrupted by an exception.
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // The connection point is created on first use. The lines below use
                // m_ConnectionPoint and m_aEventSinkHelpers without further checks, so Init must
                // leave both non-null.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                // There is one helper per subscription, with only one of its delegate fields set.
                // That field is how the remove_ methods tell apart helpers of different events in
                // the shared list.
                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // Advise registers the helper with the event source and returns the cookie that
                // Unadvise needs later. If Advise throws, the helper is never added to the list,
                // and a connection point just made by Init stays held.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The cookie and delegate are stored only after Advise returns, so the helper is
                // already registered with the source before its handler field is set.
                sinkHelper.m_ConditionAddedDelegate = value;
                // The helper is appended only after a successful Advise, which keeps the list in
                // step with the live subscriptions; the last-out test in the remove_ methods
                // relies on this.
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Only the first matching helper is removed, so after two adds of the same delegate one
        /// remove leaves one subscription active. A delegate that was never added, or null, matches
        /// nothing, and the call changes nothing.
        /// </summary>
        public void remove_ConditionAdded(_ICQGCELEvents_ConditionAddedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // A null list means no subscription is live, either because none was made yet or
                // because the last one was removed. In that case there is nothing to unadvise.
                if (m_aEventSinkHelpers != null)
                {
                    // index holds the count before removal. It bounds the loop and later decides
                    // whether this was the last subscription. The break after RemoveAt stops the
                    // loop from reading the shifted list.
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Delegate.Equals matches on target and method, and on the whole
                        // invocation list for combined delegates, so an equal but separately
                        // created delegate also matches. The null test skips helpers made for
                        // other events.
                        if ((sinkHelper.m_ConditionAddedDelegate != null) && sinkHelper.m_ConditionAddedDelegate.Equals(value))
                        {
                            // The helper leaves the list before Unadvise runs. If Unadvise throws,
                            // the helper is already gone and the release step below is skipped.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // index is the count before RemoveAt, so index <= 1 means the list is
                            // now empty. With 3 helpers and a match at i = 1, RemoveAt leaves 2
                            // and index stays 3, so the connection point is kept. With 1 helper,
                            // the list empties and the connection point is released.
                            if (index <= 1)
                            {
                                // Releasing the connection point and nulling both fields returns
                                // the provider to its starting state, so a later add_ call runs
                                // Init again instead of advising on a released object.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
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
        /// Same subscription path as add_ConditionAdded, but the delegate goes into
        /// m_ConditionUpdatedDelegate. A helper created here is matched only by
        /// remove_ConditionUpdated.
        /// </summary>
        public void add_ConditionUpdated(_ICQGCELEvents_ConditionUpdatedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                // Every add_ and remove_ method locks this same instance, so a removal that
                // releases the connection point cannot interleave with an add that is about to
                // advise on it.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    // Init runs only for the first subscription of any kind, or for the first one
                    // after a removal has emptied the list.
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // Each helper gets its own cookie from Advise, and that cookie, not the delegate,
                // is what unregisters it at the source later.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ConditionUpdatedDelegate = value;
                // After this Add the count is one higher, and it counts subscriptions of every
                // event kind together.
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Removes at most one ConditionUpdated subscription: the earliest one whose delegate is
        /// equal to value.
        /// </summary>
        public void remove_ConditionUpdated(_ICQGCELEvents_ConditionUpdatedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // This check lets a remove that comes after the last subscription was released
                // return quietly instead of touching the nulled list.
                if (m_aEventSinkHelpers != null)
                {
                    // The count is read once under the lock. No add_ can change the list during
                    // the loop, because every add_ waits on the same monitor.
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Helpers created by other add_ methods have this field null, so the first
                        // test skips them before Equals is called.
                        if ((sinkHelper.m_ConditionUpdatedDelegate != null) && sinkHelper.m_ConditionUpdatedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise uses the cookie saved by add_ConditionUpdated, so the
                            // source drops this helper only.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // The last-out test counts helpers of all event kinds. With one
                            // ConditionAdded and one ConditionUpdated helper, removing the
                            // ConditionUpdated one gives index 2, and the connection point stays
                            // for the other.
                            if (index <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Stopping at the first match leaves later duplicates subscribed, and
                            // it avoids using i after RemoveAt has shifted the entries.
                            break;
                        }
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
        /// Subscribes a TradingSystemResolved handler through its own advised helper. A null value
        /// still produces an advised helper whose field is null, and no remove_ call ever matches
        /// it.
        /// </summary>
        public void add_TradingSystemResolved(_ICQGCELEvents_TradingSystemResolvedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                // The monitor is the provider instance itself, shared with every other add_ and
                // remove_ method.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // The cookie starts at 0 and is overwritten through the out parameter. m_dwCookie
                // is assigned only after Advise returns without throwing.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_TradingSystemResolvedDelegate = value;
                // The helper now holds the cookie and m_TradingSystemResolvedDelegate, and it
                // stays in the list until a matching remove.
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Follows the same scan-remove-unadvise sequence as the other remove_ methods, matching on
        /// m_TradingSystemResolvedDelegate.
        /// </summary>
        public void remove_TradingSystemResolved(_ICQGCELEvents_TradingSystemResolvedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Example: the list is [A for ConditionAdded, B for TradingSystemResolved]
                        // and value equals B's delegate. At i = 0 the null test fails, at i = 1 it
                        // matches, B is removed and unadvised, and index = 2 keeps the connection
                        // point for A.
                        if ((sinkHelper.m_TradingSystemResolvedDelegate != null) && sinkHelper.m_TradingSystemResolvedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (index <= 1)
                            {
                                // The provider drops its COM reference only when this helper was
                                // the sole entry. m_aEventSinkHelpers is nulled too, so Init has
                                // to supply a new list later.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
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
        /// Registers a TradingSystemAddNotification handler. Like every add_ method here, it
        /// returns only after the helper is both advised and recorded, or throws before recording
        /// it.
        /// </summary>
        public void add_TradingSystemAddNotification(_ICQGCELEvents_TradingSystemAddNotificationEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If a previous removal left the connection point null, this re-runs Init, so
                // subscribing again after a full unsubscribe works.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // Advise is called with the lock still held, so another thread's remove_ cannot
                // release m_ConnectionPoint between the null check above and this call.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_TradingSystemAddNotificationDelegate = value;
                // This helper's only non-null delegate field is
                // m_TradingSystemAddNotificationDelegate, which
                // remove_TradingSystemAddNotification looks for.
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Unsubscribes one TradingSystemAddNotification handler. A handler added twice needs two
        /// calls to be fully removed.
        /// </summary>
        public void remove_TradingSystemAddNotification(_ICQGCELEvents_TradingSystemAddNotificationEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    // The count is captured before any removal, because the last-out decision
                    // below needs the size of the list as it was, not after RemoveAt.
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Example: after two adds of delegate D, the list is [H1(D), H2(D)]. The
                        // first call matches H1 at i = 0, index is 2, so only H1's cookie is
                        // unadvised. A second call then finds H2 at i = 0 with index 1 and
                        // releases the connection point.
                        if ((sinkHelper.m_TradingSystemAddNotificationDelegate != null) && sinkHelper.m_TradingSystemAddNotificationDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // The cookie passed here is the one Advise returned for this helper in
                            // add_TradingSystemAddNotification.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (index <= 1)
                            {
                                // This runs only when the removed helper was the last subscription
                                // of any event in this provider.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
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
        /// Registers a TradingSystemUpdateNotification handler, using the same lock, lazy Init and
        /// one-helper-per-call steps as the other add_ methods.
        /// </summary>
        public void add_TradingSystemUpdateNotification(_ICQGCELEvents_TradingSystemUpdateNotificationEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // The connection point gets a new registration for each call, even if an identical
                // delegate is already subscribed.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_TradingSystemUpdateNotificationDelegate = value;
                // The list keeps a reference to the helper and its cookie, so the later remove can
                // unadvise exactly this registration.
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Unsubscribes the earliest TradingSystemUpdateNotification helper whose delegate equals
        /// value; other helpers are left untouched.
        /// </summary>
        public void remove_TradingSystemUpdateNotification(_ICQGCELEvents_TradingSystemUpdateNotificationEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // An empty state, where the list was nulled by a previous last-out removal, is
                // treated as "nothing to remove".
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // A helper is chosen only when this event's field is non-null and equal to
                        // value, so delegates stored for other events are never compared.
                        if ((sinkHelper.m_TradingSystemUpdateNotificationDelegate != null) && sinkHelper.m_TradingSystemUpdateNotificationDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // index is never reduced inside the loop, so this test still sees the
                            // pre-removal count. index 1 means this call removed the final helper.
                            if (index <= 1)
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
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Registers an ExpressionResolved handler. The first subscription of any kind triggers
        /// Init, and later ones reuse the same connection point.
        /// </summary>
        public void add_ExpressionResolved(_ICQGCELEvents_ExpressionResolvedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Checking m_ConnectionPoint alone is enough here because the remove_ methods null
                // it together with the list.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // Advise runs while the lock is held, so two concurrent add_ calls each get a
                // distinct helper and cookie and both end up in the list.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ExpressionResolvedDelegate = value;
                // The helper's m_ExpressionResolvedDelegate is its only delegate field set by this
                // method.
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Removes one ExpressionResolved subscription, and releases the connection point when it
        /// was the last subscription of any kind.
        /// </summary>
        public void remove_ExpressionResolved(_ICQGCELEvents_ExpressionResolvedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    // The loop limit uses this pre-removal count. This is safe only because the
                    // loop breaks right after the single RemoveAt.
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_ExpressionResolvedDelegate != null) && sinkHelper.m_ExpressionResolvedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise is called on the same connection point that issued the
                            // cookie, since m_ConnectionPoint is nulled only after this step.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (index <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                // After this, the provider holds no list. The next add_ of any
                                // event relies on Init to create one before the helper is
                                // appended.
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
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
        /// Registers an ExpressionAdded handler through its own helper and cookie.
        /// </summary>
        public void add_ExpressionAdded(_ICQGCELEvents_ExpressionAddedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // The lazy setup happens inside the lock, so two first subscribers on different
                // threads cannot both run Init.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // Advise gives the source a reference to this helper. From this point the helper
                // is registered, though the list entry comes two lines later.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ExpressionAddedDelegate = value;
                // Appending to the shared list raises the count used by every remove_ method's
                // last-out test.
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Unsubscribes the first ExpressionAdded helper equal to value. If there is none, the list
        /// and the connection point are left exactly as they were.
        /// </summary>
        public void remove_ExpressionAdded(_ICQGCELEvents_ExpressionAddedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Equality is by Delegate.Equals, not by reference. Two delegates made
                        // from the same method and target compare equal, so either one removes the
                        // subscription.
                        if ((sinkHelper.m_ExpressionAddedDelegate != null) && sinkHelper.m_ExpressionAddedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // The release happens only for the final helper. For example, with 4
                            // helpers, index is 4 and nothing is released even though one helper
                            // was removed.
                            if (index <= 1)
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
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Registers an ExpressionUpdated handler. Each call ends with exactly one more helper in
        /// the list, unless Init or Advise throws first.
        /// </summary>
        public void add_ExpressionUpdated(_ICQGCELEvents_ExpressionUpdatedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // Advise fills the cookie through the out parameter, and the helper keeps it for
                // remove_ExpressionUpdated.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ExpressionUpdatedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Removes one ExpressionUpdated subscription using the same scan as the other remove_
        /// methods.
        /// </summary>
        public void remove_ExpressionUpdated(_ICQGCELEvents_ExpressionUpdatedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Only m_ExpressionUpdatedDelegate is compared, so an ExpressionAdded
                        // helper holding an equal delegate is not removed by this call.
                        if ((sinkHelper.m_ExpressionUpdatedDelegate != null) && sinkHelper.m_ExpressionUpdatedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // If this helper was the only entry, the COM reference is released and
                            // both fields are reset to null.
                            if (index <= 1)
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
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Registers an AlgorithmicOrderRegistrationComplete handler, sharing the list and
        /// connection point with every other event in this provider.
        /// </summary>
        public void add_AlgorithmicOrderRegistrationComplete(_ICQGCELEvents_AlgorithmicOrderRegistrationCompleteEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_AlgorithmicOrderRegistrationCompleteDelegate = value;
                // The helper's m_AlgorithmicOrderRegistrationCompleteDelegate is the field that
                // remove_AlgorithmicOrderRegistrationComplete matches against.
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Removes the earliest AlgorithmicOrderRegistrationComplete helper that matches value,
        /// unadvising it and releasing the connection point if the list becomes empty.
        /// </summary>
        public void remove_AlgorithmicOrderRegistrationComplete(_ICQGCELEvents_AlgorithmicOrderRegistrationCompleteEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // The null test comes first, so Equals is never called on a missing field.
                        if ((sinkHelper.m_AlgorithmicOrderRegistrationCompleteDelegate != null) && sinkHelper.m_AlgorithmicOrderRegistrationCompleteDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (index <= 1)
                            {
                                // ReleaseComObject runs before the field is nulled, so the same
                                // reference that served Advise and Unadvise is the one released.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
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
        /// Registers an AlgorithmicOrderPlaced handler with the same locked, lazily initialized
        /// steps as the other add_ methods.
        /// </summary>
        public void add_AlgorithmicOrderPlaced(_ICQGCELEvents_AlgorithmicOrderPlacedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // A cookie is issued per helper, so every AlgorithmicOrderPlaced subscription can
                // be unadvised on its own.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_AlgorithmicOrderPlacedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Removes one AlgorithmicOrderPlaced helper, matched through
        /// m_AlgorithmicOrderPlacedDelegate.
        /// </summary>
        public void remove_AlgorithmicOrderPlaced(_ICQGCELEvents_AlgorithmicOrderPlacedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_AlgorithmicOrderPlacedDelegate != null) && sinkHelper.m_AlgorithmicOrderPlacedDelegate.Equals(value))
                        {
                            // The helper is taken out of the list, then its cookie is unadvised,
                            // and the last-out test follows. The list entry is gone even if
                            // Unadvise throws.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (index <= 1)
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
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Registers a TimedBarsInserted handler through a newly advised helper.
        /// </summary>
        public void add_TimedBarsInserted(_ICQGCELEvents_TimedBarsInsertedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_TimedBarsInsertedDelegate = value;
                // The list entry makes this subscription visible to remove_TimedBarsInserted and
                // counts it toward keeping the connection point alive.
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Removes the first TimedBarsInserted helper whose delegate equals value.
        /// </summary>
        public void remove_TimedBarsInserted(_ICQGCELEvents_TimedBarsInsertedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_TimedBarsInsertedDelegate != null) && sinkHelper.m_TimedBarsInsertedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Example: if the list holds a TimedBarsInserted helper and a
                            // TimedBarsRemoved helper, removing the first gives index 2, so the
                            // connection point stays for the second.
                            if (index <= 1)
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
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Registers a TimedBarsRemoved handler. If this is the first subscription since the list
        /// was emptied, Init runs again before Advise.
        /// </summary>
        public void add_TimedBarsRemoved(_ICQGCELEvents_TimedBarsRemovedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_TimedBarsRemovedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Removes one TimedBarsRemoved subscription. A non-matching value leaves everything
        /// unchanged.
        /// </summary>
        public void remove_TimedBarsRemoved(_ICQGCELEvents_TimedBarsRemovedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_TimedBarsRemovedDelegate != null) && sinkHelper.m_TimedBarsRemovedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Reached only when the list had exactly one helper, which was this
                            // one.
                            if (index <= 1)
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
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Registers a ConstantVolumeBarsInserted handler through its own helper, cookie and list
        /// entry.
        /// </summary>
        public void add_ConstantVolumeBarsInserted(_ICQGCELEvents_ConstantVolumeBarsInsertedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ConstantVolumeBarsInsertedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Removes the earliest ConstantVolumeBarsInserted helper equal to value.
        /// </summary>
        public void remove_ConstantVolumeBarsInserted(_ICQGCELEvents_ConstantVolumeBarsInsertedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Helpers for other events have this field null and are passed over, so
                        // only ConstantVolumeBarsInserted subscriptions can match.
                        if ((sinkHelper.m_ConstantVolumeBarsInsertedDelegate != null) && sinkHelper.m_ConstantVolumeBarsInsertedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (index <= 1)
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
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Registers a ConstantVolumeBarsRemoved handler, following the same lock, Init-if-needed,
        /// Advise and append order as the other add_ methods.
        /// </summary>
        public void add_ConstantVolumeBarsRemoved(_ICQGCELEvents_ConstantVolumeBarsRemovedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ConstantVolumeBarsRemovedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Removes one ConstantVolumeBarsRemoved subscription, and releases the connection point
        /// when no helper of any kind remains.
        /// </summary>
        public void remove_ConstantVolumeBarsRemoved(_ICQGCELEvents_ConstantVolumeBarsRemovedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_ConstantVolumeBarsRemovedDelegate != null) && sinkHelper.m_ConstantVolumeBarsRemovedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // With index 1 the list is now empty, so the COM reference is released
                            // and a later subscription starts from Init.
                            if (index <= 1)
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
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Registers a PointAndFigureBarsInserted handler with a dedicated helper and cookie.
        /// </summary>
        public void add_PointAndFigureBarsInserted(_ICQGCELEvents_PointAndFigureBarsInsertedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PointAndFigureBarsInsertedDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Removes the first PointAndFigureBarsInserted helper equal to value, unadvising its
        /// cookie.
        /// </summary>
        public void remove_PointAndFigureBarsInserted(_ICQGCELEvents_PointAndFigureBarsInsertedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int index = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < index; i++)
                    {
                        _ICQGCELEvents_SinkHelper sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_PointAndFigureBarsInsertedDelegate != null) && sinkHelper.m_PointAndFigureBarsInsertedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // As in every remove_ method, this is the only place that releases the
                            // connection point.
                            if (index <= 1)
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
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Registers a PointAndFigureBarsRemoved handler. Like the other add_ methods, it holds the
        /// instance lock from the null check through the append.
        /// </summary>
        public void add_PointAndFigureBarsRemoved(_ICQGCELEvents_PointAndFigureBarsRemovedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    // Creates the connection point and list when no subscription is currently
                    // held.
                    Init();
                }

                _ICQGCELEvents_SinkHelper sinkHelper = new _ICQGCELEvents_SinkHelper();
                int cookie = 0;
                // The source issues a distinct cookie for this helper, which is stored on it next.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PointAndFigureBarsRemovedDelegate = value;
                // Recording the helper keeps the shared list's count accurate for the last-out
                // test in every remove_ method.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                // The monitor is released only if Enter actually acquired it, so an exception in
                // Init or Advise leaves the lock free.
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
    }
}
