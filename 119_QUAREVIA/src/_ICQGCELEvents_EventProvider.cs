/*
 * Bridges COM connection-point notifications to .NET delegates: each add_ method pairs one caller
 * handler with a new sink helper, registers that helper with a shared connection point through
 * Advise, and keeps the returned cookie with the handler. The connection point and the list of
 * helpers are shared by every event kind, and Init is called to set them up on the first
 * subscription of any kind. Each remove_ method finds the first helper holding an equal handler
 * for its own event kind, drops it from the list and ends its registration with Unadvise and the
 * stored cookie. When the last helper goes, the connection point is released and both shared
 * fields go back to null, so the next add calls Init again. Every add and remove locks the
 * instance, so list changes and Advise/Unadvise calls from these methods never interleave.
 */
namespace QUAREVIA
{

	internal sealed partial class _ICQGCELEvents_EventProvider : _ICQGCELEvents_Event, System.IDisposable
	{
		/// <summary>
		/// Subscribes one handler by giving it a dedicated sink helper with its own Advise
		/// registration, so two subscriptions, even of the same handler, become two separate
		/// connections with two cookies.
		/// </summary>
		public void add_SubMinuteBarsRemoved(_ICQGCELEvents_SubMinuteBarsRemovedEventHandler handler)
		{

            // Holding the lock across the null check, Init and Advise stops two first-time
            // subscribers from both running Init.
            lock (this)
			{
				// A null connection point means nothing is subscribed yet or the last handler was
				// removed; the lines below rely on Init leaving both the connection point and the
				// helper list set.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// The helper is the object the connection point calls back; only the delegate
				// field for this event kind is filled in here, the others stay null.
				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				// Advise hands back the cookie that identifies this one registration; the remove
				// method needs it later to end exactly this connection.
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// A null handler is still stored and advised; since the remove methods skip
				// helpers whose delegate is null, such a registration is never matched by a
				// remove.
				sinkHelper.m_SubMinuteBarsRemovedDelegate = handler;
				// Appending keeps subscriptions in order, which matters because remove matches the
				// earliest equal handler first.
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Ends one subscription of this handler; if the same handler was added twice, one call
		/// removes only the earlier registration and the other keeps firing.
		/// </summary>
		public void remove_SubMinuteBarsRemoved(_ICQGCELEvents_SubMinuteBarsRemovedEventHandler handler)
		{
			lock (this)
			{
				// A null list means no subscription of any kind is live, so there is nothing to
				// unadvise and the call is a no-op.
				if (m_aEventSinkHelpers == null) {
					return;
				}

				// The count is read once before the loop; this holds because the loop breaks right
				// after the single RemoveAt, so the shortened list is never indexed again.
				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					// Helpers for other event kinds have null in this field and are passed over;
					// Equals on delegates compares target and method, so a new delegate built from
					// the same instance method still matches.
					if (sinkHelper.m_SubMinuteBarsRemovedDelegate != null && sinkHelper.m_SubMinuteBarsRemovedDelegate.Equals(handler))
					{
						// Example: with helpers [A, B, C] and B matching, count is 3, RemoveAt(1)
						// leaves [A, C], B's cookie is unadvised, and the connection point is
						// kept.
						m_aEventSinkHelpers.RemoveAt(index);
						// The stored cookie tells the connection point which of the registered
						// sinks to drop.
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						// Count was read before RemoveAt, so 1 here means the list held only the
						// matching helper and is now empty.
						if (count == 1)
						{
							// With no helpers left the runtime wrapper for the connection point is
							// released, and the fields are nulled so the next add takes the Init
							// path again.
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}

						// Stopping at the first match removes one subscription per call; if no
						// helper matches, the loop ends and nothing changes.
						break;
					}
				}
			}
		}
		/// <summary>
		/// Same per-handler pattern as the first pair: a new helper, its own Advise cookie, and the
		/// handler stored in the field for this event kind.
		/// </summary>
		public void add_LineTimeChanged(_ICQGCELEvents_LineTimeChangedEventHandler handler)
		{

            lock (this)
			{
				// Init runs only when no connection point exists, whichever event kind was
				// subscribed first.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				// Each call gets a fresh cookie even when the handler is already subscribed.
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_LineTimeChangedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Removes the earliest helper whose field for this kind equals the handler; no match
		/// leaves the list and connections untouched.
		/// </summary>
		public void remove_LineTimeChanged(_ICQGCELEvents_LineTimeChangedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_LineTimeChangedDelegate != null && sinkHelper.m_LineTimeChangedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						// Emptying the list through any event kind releases the shared connection
						// point, since all kinds share one list.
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
		/// <summary>
		/// Subscribes one handler for this event kind through its own helper and registration on
		/// the shared connection point.
		/// </summary>
		public void add_GWConnectionStatusChanged(_ICQGCELEvents_GWConnectionStatusChangedEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_GWConnectionStatusChangedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Drops the earliest matching registration for this kind; when it was the only helper of
		/// any kind, the connection point is released too.
		/// </summary>
		public void remove_GWConnectionStatusChanged(_ICQGCELEvents_GWConnectionStatusChangedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_GWConnectionStatusChangedDelegate != null && sinkHelper.m_GWConnectionStatusChangedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						// The list entry is removed before Unadvise is called with that helper's
						// cookie.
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
		/// <summary>
		/// Lazily sets up the shared state, then advises a new helper carrying only this handler
		/// and stores the cookie on it.
		/// </summary>
		public void add_DataConnectionStatusChanged(_ICQGCELEvents_DataConnectionStatusChangedEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_DataConnectionStatusChangedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Matches on this kind's delegate field only, so an equal delegate subscribed to another
		/// kind is never removed here.
		/// </summary>
		public void remove_DataConnectionStatusChanged(_ICQGCELEvents_DataConnectionStatusChangedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_DataConnectionStatusChangedDelegate != null && sinkHelper.m_DataConnectionStatusChangedDelegate.Equals(handler))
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
		/// <summary>
		/// Each subscription adds one helper to the shared list, so the list length equals the
		/// number of live registrations across all kinds.
		/// </summary>
		public void add_InstrumentSubscribed(_ICQGCELEvents_InstrumentSubscribedEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_InstrumentSubscribedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// A null list returns at once; otherwise the earliest matching helper is unadvised by its
		/// cookie and removed.
		/// </summary>
		public void remove_InstrumentSubscribed(_ICQGCELEvents_InstrumentSubscribedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_InstrumentSubscribedDelegate != null && sinkHelper.m_InstrumentSubscribedDelegate.Equals(handler))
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
		/// <summary>
		/// Same lazy Init, Advise and store sequence, run under the instance lock.
		/// </summary>
		public void add_InstrumentChanged(_ICQGCELEvents_InstrumentChangedEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_InstrumentChangedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Removing the only remaining helper of any kind also nulls the list, which later removes
		/// treat as nothing to do.
		/// </summary>
		public void remove_InstrumentChanged(_ICQGCELEvents_InstrumentChangedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_InstrumentChangedDelegate != null && sinkHelper.m_InstrumentChangedDelegate.Equals(handler))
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
		/// <summary>
		/// Adds a dedicated helper whose only filled delegate field is the one for this event kind.
		/// </summary>
		public void add_InstrumentDOMChanged(_ICQGCELEvents_InstrumentDOMChangedEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_InstrumentDOMChangedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// One registration per call: a handler added twice needs two calls here to stop both.
		/// </summary>
		public void remove_InstrumentDOMChanged(_ICQGCELEvents_InstrumentDOMChangedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_InstrumentDOMChangedDelegate != null && sinkHelper.m_InstrumentDOMChangedDelegate.Equals(handler))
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
		/// <summary>
		/// Subscribing through this method after all handlers were removed calls Init again,
		/// because the last removal nulled the connection point.
		/// </summary>
		public void add_AccountChanged(_ICQGCELEvents_AccountChangedEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_AccountChangedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Finds the helper by delegate equality, unadvises it with its own cookie and removes it
		/// from the list.
		/// </summary>
		public void remove_AccountChanged(_ICQGCELEvents_AccountChangedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_AccountChangedDelegate != null && sinkHelper.m_AccountChangedDelegate.Equals(handler))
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
		/// <summary>
		/// The cookie from Advise is kept on the helper, the only place it is stored.
		/// </summary>
		public void add_IsReady(_ICQGCELEvents_IsReadyEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_IsReadyDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Helpers subscribed for other kinds sit in the same list but are skipped here because
		/// this kind's field is null on them.
		/// </summary>
		public void remove_IsReady(_ICQGCELEvents_IsReadyEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_IsReadyDelegate != null && sinkHelper.m_IsReadyDelegate.Equals(handler))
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
		/// <summary>
		/// Same per-handler subscription sequence on the shared connection point.
		/// </summary>
		public void add_OnIdle(_ICQGCELEvents_OnIdleEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnIdleDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Removes at most one helper per call and releases the connection point when the list had
		/// only that one.
		/// </summary>
		public void remove_OnIdle(_ICQGCELEvents_OnIdleEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_OnIdleDelegate != null && sinkHelper.m_OnIdleDelegate.Equals(handler))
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
		/// <summary>
		/// Creates and advises a new helper for this handler, setting up the connection point first
		/// if none exists.
		/// </summary>
		public void add_DataError(_ICQGCELEvents_DataErrorEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_DataErrorDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// A handler that was never added matches no helper and leaves everything unchanged.
		/// </summary>
		public void remove_DataError(_ICQGCELEvents_DataErrorEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_DataErrorDelegate != null && sinkHelper.m_DataErrorDelegate.Equals(handler))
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
		/// <summary>
		/// Each added handler keeps its own connection until its matching remove is called.
		/// </summary>
		public void add_CELStarted(_ICQGCELEvents_CELStartedEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_CELStartedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Removing the last helper here also ends every other kind's state, since the connection
		/// point and list are shared.
		/// </summary>
		public void remove_CELStarted(_ICQGCELEvents_CELStartedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_CELStartedDelegate != null && sinkHelper.m_CELStartedDelegate.Equals(handler))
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
		/// <summary>
		/// Same lazy Init and per-handler Advise as the other add methods.
		/// </summary>
		public void add_IncorrectSymbol(_ICQGCELEvents_IncorrectSymbolEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_IncorrectSymbolDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Earliest-first match on this kind's delegate field, then Unadvise by cookie.
		/// </summary>
		public void remove_IncorrectSymbol(_ICQGCELEvents_IncorrectSymbolEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_IncorrectSymbolDelegate != null && sinkHelper.m_IncorrectSymbolDelegate.Equals(handler))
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
		/// <summary>
		/// Adds one registration for this handler with its own helper and cookie.
		/// </summary>
		public void add_CommodityInstrumentsResolved(_ICQGCELEvents_CommodityInstrumentsResolvedEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_CommodityInstrumentsResolvedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Drops one matching registration; with count 1 the connection point is released and both
		/// shared fields are nulled.
		/// </summary>
		public void remove_CommodityInstrumentsResolved(_ICQGCELEvents_CommodityInstrumentsResolvedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_CommodityInstrumentsResolvedDelegate != null && sinkHelper.m_CommodityInstrumentsResolvedDelegate.Equals(handler))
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
		/// <summary>
		/// Lazily creates the shared state, then advises a helper carrying only this handler.
		/// </summary>
		public void add_GWEnvironmentChanged(_ICQGCELEvents_GWEnvironmentChangedEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_GWEnvironmentChangedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Removes the earliest equal handler for this kind; other kinds' helpers are left in
		/// place.
		/// </summary>
		public void remove_GWEnvironmentChanged(_ICQGCELEvents_GWEnvironmentChangedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_GWEnvironmentChangedDelegate != null && sinkHelper.m_GWEnvironmentChangedDelegate.Equals(handler))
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
		/// <summary>
		/// Same subscription sequence, adding one helper per call to the shared list.
		/// </summary>
		public void add_CurrencyRatesChanged(_ICQGCELEvents_CurrencyRatesChangedEventHandler handler)
		{

            lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				var sinkHelper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_CurrencyRatesChangedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}
		/// <summary>
		/// Unadvises and removes one matching helper; emptying the list releases the connection
		/// point for every kind.
		/// </summary>
		public void remove_CurrencyRatesChanged(_ICQGCELEvents_CurrencyRatesChangedEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null) {
					return;
				}

				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					var sinkHelper = (_ICQGCELEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_CurrencyRatesChangedDelegate != null && sinkHelper.m_CurrencyRatesChangedDelegate.Equals(handler))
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

	}
}
