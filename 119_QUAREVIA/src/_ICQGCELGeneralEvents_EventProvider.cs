/*
 * Bridges the COM connection-point event source of a general-events object to .NET add/remove
 * accessors for eight events. The constructor holds the source only through a weak reference, and
 * the first add calls Init, which looks up the connection point and creates the list of sink
 * helpers. Every add creates its own sink helper, advises it on the shared connection point and
 * stores the returned cookie with the handler. Every remove finds the matching helper and
 * unadvises it by cookie; when that helper was the last one, the connection point is released so
 * that a later add starts over with Init.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    internal sealed partial class _ICQGCELGeneralEvents_EventProvider
       : _ICQGCELGeneralEvents_Event, IDisposable
    {
        /// <summary>
        /// Weak, so the provider does not keep the COM event source alive; with trackResurrection
        /// false, Target becomes null once the source is collected.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per subscribed handler across all eight events, in subscription
        /// order; it is null before the first add and again after the last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Shared by every event. It is null when Init has not run or when the last handler was
        /// removed, and every add tests exactly this to decide whether to call Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Resolves the connection point lazily, on the first add, and needs the event source still
        /// alive: if the weak reference's Target is null, the cast yields null and
        /// FindConnectionPoint throws NullReferenceException.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp_connection_point = null;
            // Interface id of the outgoing event interface whose connection point is requested
            // from the container.
            System.Guid con_point_guid = new System.Guid(new byte[] { 0x09, 0xC4, 0xAF, 0x5F, 0xEF, 0x52, 0x85, 0x48, 0x85, 0xBE, 0xAC, 0x9D, 0x07, 0x2D, 0x61, 0xDF });

            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref con_point_guid, out tmp_connection_point);
            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)tmp_connection_point;

            // A new empty list is made each time Init runs, so helpers from before a full release
            // are never reused.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each subscription gets its own sink helper and its own Advise call, so two handlers mean
        /// two COM connections, each with its own cookie.
        /// </summary>
        public void add_CELStarted(_ICQGCELGeneralEvents_CELStartedEventHandler handler)
        {
            // Locks the instance because every add and remove reads and writes the same connection
            // point and list.
            lock (this)
            {
                // Covers both the very first add and an add made after the last remove set the
                // connection point back to null.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = new _ICQGCELGeneralEvents_SinkHelper();
                int cookie = 0;
                // Advise registers the helper with the COM source and returns the cookie that
                // Unadvise needs later; if Advise throws, the helper has not yet been added to the
                // list.
                m_ConnectionPoint.Advise(_ICQGCELGeneralEvents_SinkHelper, out cookie);
                _ICQGCELGeneralEvents_SinkHelper.m_dwCookie = cookie;
                // Only this one delegate field is set, so this helper carries just the CELStarted
                // handler.
                _ICQGCELGeneralEvents_SinkHelper.m_CELStartedDelegate = handler;
                m_aEventSinkHelpers.Add(_ICQGCELGeneralEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Removes one subscription: the first helper, in list order, whose CELStarted delegate
        /// equals handler. A handler added twice needs two removes, and a handler never added, or a
        /// call before any add, changes nothing.
        /// </summary>
        public void remove_CELStarted(_ICQGCELGeneralEvents_CELStartedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // The count is read before removal, and it still works as the loop bound
                    // because the loop breaks right after its single RemoveAt.
                    int helper_count = m_aEventSinkHelpers.Count;
                      for (int i = 0; i < helper_count; ++i)
                    {
                        _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = (_ICQGCELGeneralEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Delegate.Equals compares target and method, so a new delegate built from
                        // the same method on the same instance matches; the null test passes over
                        // helpers that hold no handler for this event.
                        if (_ICQGCELGeneralEvents_SinkHelper.m_CELStartedDelegate != null && _ICQGCELGeneralEvents_SinkHelper.m_CELStartedDelegate.Equals(handler))
                        {
                            // The helper leaves the list before Unadvise, so if Unadvise throws,
                            // the helper is already out of the list.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(_ICQGCELGeneralEvents_SinkHelper.m_dwCookie);
                            // helper_count is the size before removal, so 1 means the list is now
                            // empty. Example: one OnIdle and one CELStarted handler give 2, so
                            // removing either keeps the connection point.
                            if (helper_count == 1)
                            {
                                // Releases the runtime wrapper of the connection point. Nulling
                                // both fields makes the next add run Init again and makes remove
                                // do nothing until then.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Stops after one match; continuing would index the shortened list
                            // with bounds taken from the old count.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as add_CELStarted, but the helper carries the LineTimeChanged
        /// handler, so a LineTimeChanged and a CELStarted subscription use two helpers and two
        /// cookies on one connection point.
        /// </summary>
        public void add_LineTimeChanged(_ICQGCELGeneralEvents_LineTimeChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = new _ICQGCELGeneralEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(_ICQGCELGeneralEvents_SinkHelper, out cookie);
                _ICQGCELGeneralEvents_SinkHelper.m_dwCookie = cookie;
                _ICQGCELGeneralEvents_SinkHelper.m_LineTimeChangedDelegate = handler;
                m_aEventSinkHelpers.Add(_ICQGCELGeneralEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Searches only the LineTimeChanged field, so passing a handler that was added for a
        /// different event finds nothing.
        /// </summary>
        public void remove_LineTimeChanged(_ICQGCELGeneralEvents_LineTimeChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int helper_count = m_aEventSinkHelpers.Count;
                      for (int i = 0; i < helper_count; ++i)
                    {
                        _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = (_ICQGCELGeneralEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (_ICQGCELGeneralEvents_SinkHelper.m_LineTimeChangedDelegate != null && _ICQGCELGeneralEvents_SinkHelper.m_LineTimeChangedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(_ICQGCELGeneralEvents_SinkHelper.m_dwCookie);
                            // Trace: after add_CELStarted and add_LineTimeChanged the list holds
                            // 2. Removing the LineTimeChanged handler reads 2, unadvises only its
                            // cookie, and keeps the connection point for the CELStarted helper.
                            if (helper_count == 1)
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
        }

        /// <summary>
        /// Adding the same handler twice here creates two helpers with two cookies, and both stay
        /// advised until two removes are made.
        /// </summary>
        public void add_GWConnectionStatusChanged(_ICQGCELGeneralEvents_GWConnectionStatusChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = new _ICQGCELGeneralEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(_ICQGCELGeneralEvents_SinkHelper, out cookie);
                _ICQGCELGeneralEvents_SinkHelper.m_dwCookie = cookie;
                _ICQGCELGeneralEvents_SinkHelper.m_GWConnectionStatusChangedDelegate = handler;
                m_aEventSinkHelpers.Add(_ICQGCELGeneralEvents_SinkHelper);
            }
        }

        /// <summary>
        /// With duplicates, the helper added earlier is found first and unadvised, and the later
        /// one keeps its cookie.
        /// </summary>
        public void remove_GWConnectionStatusChanged(_ICQGCELGeneralEvents_GWConnectionStatusChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int helper_count = m_aEventSinkHelpers.Count;
                      for (int i = 0; i < helper_count; ++i)
                    {
                        _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = (_ICQGCELGeneralEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (_ICQGCELGeneralEvents_SinkHelper.m_GWConnectionStatusChangedDelegate != null && _ICQGCELGeneralEvents_SinkHelper.m_GWConnectionStatusChangedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(_ICQGCELGeneralEvents_SinkHelper.m_dwCookie);
                            if (helper_count == 1)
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
        }

        /// <summary>
        /// If Init throws, for example because the source was collected, m_ConnectionPoint stays
        /// null and the next add tries Init again.
        /// </summary>
        public void add_DataConnectionStatusChanged(_ICQGCELGeneralEvents_DataConnectionStatusChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = new _ICQGCELGeneralEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(_ICQGCELGeneralEvents_SinkHelper, out cookie);
                _ICQGCELGeneralEvents_SinkHelper.m_dwCookie = cookie;
                _ICQGCELGeneralEvents_SinkHelper.m_DataConnectionStatusChangedDelegate = handler;
                m_aEventSinkHelpers.Add(_ICQGCELGeneralEvents_SinkHelper);
            }
        }

        /// <summary>
        /// When the list is null, as after the last handler of any event was removed, the call
        /// returns without touching the connection point.
        /// </summary>
        public void remove_DataConnectionStatusChanged(_ICQGCELGeneralEvents_DataConnectionStatusChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int helper_count = m_aEventSinkHelpers.Count;
                      for (int i = 0; i < helper_count; ++i)
                    {
                        _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = (_ICQGCELGeneralEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (_ICQGCELGeneralEvents_SinkHelper.m_DataConnectionStatusChangedDelegate != null && _ICQGCELGeneralEvents_SinkHelper.m_DataConnectionStatusChangedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(_ICQGCELGeneralEvents_SinkHelper.m_dwCookie);
                            if (helper_count == 1)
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
        }

        /// <summary>
        /// Under the instance lock, an add racing with a last remove either sees the released, null
        /// connection point and calls Init, or adds first and raises the count above 1, so the
        /// remove keeps the connection point.
        /// </summary>
        public void add_IsReady(_ICQGCELGeneralEvents_IsReadyEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = new _ICQGCELGeneralEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(_ICQGCELGeneralEvents_SinkHelper, out cookie);
                _ICQGCELGeneralEvents_SinkHelper.m_dwCookie = cookie;
                _ICQGCELGeneralEvents_SinkHelper.m_IsReadyDelegate = handler;
                m_aEventSinkHelpers.Add(_ICQGCELGeneralEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Removal does not depend on order: an IsReady handler added after helpers for other
        /// events is found by scanning, not by position.
        /// </summary>
        public void remove_IsReady(_ICQGCELGeneralEvents_IsReadyEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int helper_count = m_aEventSinkHelpers.Count;
                      for (int i = 0; i < helper_count; ++i)
                    {
                        _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = (_ICQGCELGeneralEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (_ICQGCELGeneralEvents_SinkHelper.m_IsReadyDelegate != null && _ICQGCELGeneralEvents_SinkHelper.m_IsReadyDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(_ICQGCELGeneralEvents_SinkHelper.m_dwCookie);
                            if (helper_count == 1)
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
        }

        /// <summary>
        /// OnIdle shares the connection point with every other event here, so subscribing it while
        /// others are subscribed skips Init and makes only one more Advise call.
        /// </summary>
        public void add_OnIdle(_ICQGCELGeneralEvents_OnIdleEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = new _ICQGCELGeneralEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(_ICQGCELGeneralEvents_SinkHelper, out cookie);
                _ICQGCELGeneralEvents_SinkHelper.m_dwCookie = cookie;
                _ICQGCELGeneralEvents_SinkHelper.m_OnIdleDelegate = handler;
                m_aEventSinkHelpers.Add(_ICQGCELGeneralEvents_SinkHelper);
            }
        }

        /// <summary>
        /// When this removes the last helper in the list, whichever event that helper belonged to,
        /// the connection point is released for all events.
        /// </summary>
        public void remove_OnIdle(_ICQGCELGeneralEvents_OnIdleEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int helper_count = m_aEventSinkHelpers.Count;
                      for (int i = 0; i < helper_count; ++i)
                    {
                        _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = (_ICQGCELGeneralEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (_ICQGCELGeneralEvents_SinkHelper.m_OnIdleDelegate != null && _ICQGCELGeneralEvents_SinkHelper.m_OnIdleDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(_ICQGCELGeneralEvents_SinkHelper.m_dwCookie);
                            if (helper_count == 1)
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
        }

        /// <summary>
        /// Example of the shared list: after add_IsReady and then add_DataError, the list is
        /// [IsReady helper, DataError helper], and this helper sits at index 1.
        /// </summary>
        public void add_DataError(_ICQGCELGeneralEvents_DataErrorEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = new _ICQGCELGeneralEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(_ICQGCELGeneralEvents_SinkHelper, out cookie);
                _ICQGCELGeneralEvents_SinkHelper.m_dwCookie = cookie;
                _ICQGCELGeneralEvents_SinkHelper.m_DataErrorDelegate = handler;
                m_aEventSinkHelpers.Add(_ICQGCELGeneralEvents_SinkHelper);
            }
        }

        /// <summary>
        /// The scan checks only the DataError field, so a DataError helper is found even when
        /// helpers for other events come before it in the list.
        /// </summary>
        public void remove_DataError(_ICQGCELGeneralEvents_DataErrorEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int helper_count = m_aEventSinkHelpers.Count;
                      for (int i = 0; i < helper_count; ++i)
                    {
                        _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = (_ICQGCELGeneralEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (_ICQGCELGeneralEvents_SinkHelper.m_DataErrorDelegate != null && _ICQGCELGeneralEvents_SinkHelper.m_DataErrorDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(_ICQGCELGeneralEvents_SinkHelper.m_dwCookie);
                            if (helper_count == 1)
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
        }

        /// <summary>
        /// After every handler has been removed, this add runs Init again, which calls
        /// FindConnectionPoint once more and starts a new empty list.
        /// </summary>
        public void add_CurrencyRatesChanged(_ICQGCELGeneralEvents_CurrencyRatesChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = new _ICQGCELGeneralEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(_ICQGCELGeneralEvents_SinkHelper, out cookie);
                _ICQGCELGeneralEvents_SinkHelper.m_dwCookie = cookie;
                _ICQGCELGeneralEvents_SinkHelper.m_CurrencyRatesChangedDelegate = handler;
                m_aEventSinkHelpers.Add(_ICQGCELGeneralEvents_SinkHelper);
            }
        }

        /// <summary>
        /// With a CurrencyRatesChanged helper as the only entry, helper_count is 1, and the
        /// connection point is released after Unadvise.
        /// </summary>
        public void remove_CurrencyRatesChanged(_ICQGCELGeneralEvents_CurrencyRatesChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int helper_count = m_aEventSinkHelpers.Count;
                      for (int i = 0; i < helper_count; ++i)
                    {
                        _ICQGCELGeneralEvents_SinkHelper _ICQGCELGeneralEvents_SinkHelper = (_ICQGCELGeneralEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (_ICQGCELGeneralEvents_SinkHelper.m_CurrencyRatesChangedDelegate != null && _ICQGCELGeneralEvents_SinkHelper.m_CurrencyRatesChangedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(_ICQGCELGeneralEvents_SinkHelper.m_dwCookie);
                            if (helper_count == 1)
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
        }

        /// <summary>
        /// Keeps only a weak reference to the event source. The cast throws InvalidCastException at
        /// once if the object is not an IConnectionPointContainer, and no connection point is
        /// requested until the first add.
        /// </summary>
        public _ICQGCELGeneralEvents_EventProvider(Object objCAPIEvents)
        {
            m_wkConnectionPointContainer = new System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)objCAPIEvents, false);
        }

        /// <summary>
        /// Looks up Finalize on System.Object and invokes it on this instance, and reflection's
        /// virtual dispatch runs the most derived override. SuppressFinalize afterwards stops the
        /// garbage collector from running it a second time.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }

}
