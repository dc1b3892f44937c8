/*
 * Implements the add and remove accessors for a group of COM events, all sharing one connection
 * point and one list of sink helpers. Each add creates a new sink helper, advises it on
 * m_ConnectionPoint, keeps the returned cookie and the handler in that helper's field for its
 * event, and appends it to m_aEventSinkHelpers. Each remove scans that list for the first helper
 * whose field for its event equals the handler, drops it and unadvises its cookie. When that
 * helper was the last one, the connection point is released and both fields are nulled, so the
 * next add starts over through Init. Every accessor runs under lock(this), so concurrent subscribe
 * and unsubscribe calls cannot interleave on the shared list or connection point.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    internal sealed partial class _ICQGCELEvents_EventProvider : _ICQGCELEvents_Event, System.IDisposable
    {
#region Helper methods

#region PointAndFigureBarsRemoved

		/// <summary>
		/// Unsubscribes one PointAndFigureBarsRemoved handler by finding the helper that carries
		/// it. A handler that was never added, or was already removed, leaves everything unchanged.
		/// </summary>
		public void remove_PointAndFigureBarsRemoved(_ICQGCELEvents_PointAndFigureBarsRemovedEventHandler handler)
		{
			// Taken on the provider itself, the same lock every add and remove in this class uses,
			// so the list and the connection point change together.
			lock(this)
			{
				// Null here means no helper is registered: either nothing was ever added, or the
				// last removal tore the connection down. Either way there is nothing to unadvise.
				if (m_aEventSinkHelpers != null)
				{
					// Captured before the loop and never refreshed. That is only sound because the
					// loop breaks right after RemoveAt shrinks the list.
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						// Each helper has only one event's delegate field set, so the null check
						// skips helpers that belong to other events. Delegate Equals compares the
						// target and method, so a separately created delegate for the same method
						// still matches.
						if (helper.m_PointAndFigureBarsRemovedDelegate != null && helper.m_PointAndFigureBarsRemovedDelegate.Equals(handler))
						{
							// The helper leaves the list before Unadvise runs. If Unadvise throws,
							// the helper is already gone from the list, and its cookie can no
							// longer be found for another attempt.
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
							// count is the size before RemoveAt, so 1 means the list is now empty.
							// For example, with two helpers the first removal sees count 2 and
							// keeps the connection, and the second sees count 1 and tears it down.
							if (count == 1)
							{
								// Drops this wrapper's reference to the COM connection point. The
								// nulling that follows makes the next add go through Init again,
								// rather than use a released object.
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							// Only the first matching helper is removed per call. If the same
							// handler was added twice, two removes are needed.
							break;
						}
					}
				}
			}
		}

#endregion

#region YieldsInserted

		/// <summary>
		/// Subscribes a YieldsInserted handler by giving it its own sink helper and advise cookie.
		/// Helpers are never shared between handlers or events.
		/// </summary>
		public void add_YieldsInserted(_ICQGCELEvents_YieldsInsertedEventHandler handler)
		{
			lock(this)
			{
				// Null on first use and after the last removal. The lines below dereference both
				// m_ConnectionPoint and m_aEventSinkHelpers, so Init has to leave them non-null.
				if (m_ConnectionPoint == null)
					Init();

				// A new helper is created on every call, even for a handler already subscribed.
				// Adding the same handler twice therefore yields two helpers with two cookies, and
				// events reach it twice.
				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				// The cookie is the only key Unadvise accepts later, so it is stored on the
				// helper. If Advise throws, the helper never reaches the list and the add has no
				// effect.
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				// Set after Advise has returned, so the helper is already attached before its
				// delegate is filled in.
				helper.m_YieldsInsertedDelegate = handler;
				// Appended at the end. The removal scan runs from index 0, so among duplicate
				// handlers the earliest-added helper is removed first.
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Same scan-and-teardown as the other remove accessors, matching on
		/// m_YieldsInsertedDelegate.
		/// </summary>
		public void remove_YieldsInserted(_ICQGCELEvents_YieldsInsertedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						// Helpers created for other events have this field null and are skipped
						// without calling Equals.
						if (helper.m_YieldsInsertedDelegate != null && helper.m_YieldsInsertedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
							// The teardown happens only when this helper was the sole entry,
							// whatever events the earlier helpers served.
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

#endregion

#region YieldsRemoved

		/// <summary>
		/// Adds a YieldsRemoved handler. The steps are the same as for YieldsInserted, only the
		/// delegate field differs.
		/// </summary>
		public void add_YieldsRemoved(_ICQGCELEvents_YieldsRemovedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				// One helper per subscription, holding just this event's delegate.
				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_YieldsRemovedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes the first helper whose m_YieldsRemovedDelegate equals the handler. Unknown
		/// handlers and an empty provider are ignored.
		/// </summary>
		public void remove_YieldsRemoved(_ICQGCELEvents_YieldsRemovedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						// Compared by delegate equality, so the caller may pass any delegate equal
						// to the one originally added.
						if (helper.m_YieldsRemovedDelegate != null && helper.m_YieldsRemovedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region TFlowBarsInserted

		/// <summary>
		/// Adds a TFlowBarsInserted handler. If the connection point has been torn down, this
		/// reconnects through Init first.
		/// </summary>
		public void add_TFlowBarsInserted(_ICQGCELEvents_TFlowBarsInsertedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_TFlowBarsInsertedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes a TFlowBarsInserted handler. The last removal across all events releases the
		/// connection point.
		/// </summary>
		public void remove_TFlowBarsInserted(_ICQGCELEvents_TFlowBarsInsertedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_TFlowBarsInsertedDelegate != null && helper.m_TFlowBarsInsertedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region TFlowBarsRemoved

		/// <summary>
		/// Adds a TFlowBarsRemoved handler with its own helper and cookie.
		/// </summary>
		public void add_TFlowBarsRemoved(_ICQGCELEvents_TFlowBarsRemovedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_TFlowBarsRemovedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes one TFlowBarsRemoved subscription. Any other subscriptions of the same handler
		/// stay advised.
		/// </summary>
		public void remove_TFlowBarsRemoved(_ICQGCELEvents_TFlowBarsRemovedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_TFlowBarsRemovedDelegate != null && helper.m_TFlowBarsRemovedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region ExpressionInserted

		/// <summary>
		/// Adds an ExpressionInserted handler. The helper is listed only after Advise has returned
		/// a cookie.
		/// </summary>
		public void add_ExpressionInserted(_ICQGCELEvents_ExpressionInsertedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_ExpressionInsertedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes an ExpressionInserted handler. The helper is removed from the list before its
		/// cookie is unadvised.
		/// </summary>
		public void remove_ExpressionInserted(_ICQGCELEvents_ExpressionInsertedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_ExpressionInsertedDelegate != null && helper.m_ExpressionInsertedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region ExpressionRemoved

		/// <summary>
		/// Adds an ExpressionRemoved handler under the shared lock.
		/// </summary>
		public void add_ExpressionRemoved(_ICQGCELEvents_ExpressionRemovedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_ExpressionRemovedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes an ExpressionRemoved handler. It does nothing when m_aEventSinkHelpers is null.
		/// </summary>
		public void remove_ExpressionRemoved(_ICQGCELEvents_ExpressionRemovedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_ExpressionRemovedDelegate != null && helper.m_ExpressionRemovedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region ConditionInserted

		/// <summary>
		/// Adds a ConditionInserted handler by advising a fresh helper on the shared connection
		/// point.
		/// </summary>
		public void add_ConditionInserted(_ICQGCELEvents_ConditionInsertedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_ConditionInsertedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes a ConditionInserted handler, matching only helpers whose ConditionInserted field
		/// is set.
		/// </summary>
		public void remove_ConditionInserted(_ICQGCELEvents_ConditionInsertedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_ConditionInsertedDelegate != null && helper.m_ConditionInsertedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region ConditionRemoved

		/// <summary>
		/// Adds a ConditionRemoved handler. A second add of the same handler creates a second
		/// helper.
		/// </summary>
		public void add_ConditionRemoved(_ICQGCELEvents_ConditionRemovedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_ConditionRemovedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes a ConditionRemoved handler, one matching helper per call.
		/// </summary>
		public void remove_ConditionRemoved(_ICQGCELEvents_ConditionRemovedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_ConditionRemovedDelegate != null && helper.m_ConditionRemovedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region CustomStudyInserted

		/// <summary>
		/// Adds a CustomStudyInserted handler. The stored cookie is what the matching remove passes
		/// to Unadvise.
		/// </summary>
		public void add_CustomStudyInserted(_ICQGCELEvents_CustomStudyInsertedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_CustomStudyInsertedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes a CustomStudyInserted handler. The count check before the removal decides
		/// whether the connection point is released.
		/// </summary>
		public void remove_CustomStudyInserted(_ICQGCELEvents_CustomStudyInsertedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_CustomStudyInsertedDelegate != null && helper.m_CustomStudyInsertedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region CustomStudyRemoved

		/// <summary>
		/// Adds a CustomStudyRemoved handler, calling Init first when no connection point is held.
		/// </summary>
		public void add_CustomStudyRemoved(_ICQGCELEvents_CustomStudyRemovedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_CustomStudyRemovedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes a CustomStudyRemoved handler. The break right after removal keeps the stale
		/// count from being used to index the shrunk list.
		/// </summary>
		public void remove_CustomStudyRemoved(_ICQGCELEvents_CustomStudyRemovedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_CustomStudyRemovedDelegate != null && helper.m_CustomStudyRemovedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region ICConnectionStatusChanged

		/// <summary>
		/// Adds an ICConnectionStatusChanged handler with its own helper.
		/// </summary>
		public void add_ICConnectionStatusChanged(_ICQGCELEvents_ICConnectionStatusChangedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_ICConnectionStatusChangedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes an ICConnectionStatusChanged handler. Like the others, it releases the
		/// connection point when the list becomes empty.
		/// </summary>
		public void remove_ICConnectionStatusChanged(_ICQGCELEvents_ICConnectionStatusChangedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_ICConnectionStatusChangedDelegate != null && helper.m_ICConnectionStatusChangedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region AllOrdersCanceled

		/// <summary>
		/// Adds an AllOrdersCanceled handler, under the same lock as every other accessor.
		/// </summary>
		public void add_AllOrdersCanceled(_ICQGCELEvents_AllOrdersCanceledEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_AllOrdersCanceledDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes an AllOrdersCanceled handler. A handler that is not found leaves the list and
		/// the connection point untouched.
		/// </summary>
		public void remove_AllOrdersCanceled(_ICQGCELEvents_AllOrdersCanceledEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_AllOrdersCanceledDelegate != null && helper.m_AllOrdersCanceledDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region InstrumentsGroupResolved

		/// <summary>
		/// Adds an InstrumentsGroupResolved handler by advising a new helper and listing it.
		/// </summary>
		public void add_InstrumentsGroupResolved(_ICQGCELEvents_InstrumentsGroupResolvedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_InstrumentsGroupResolvedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes the first InstrumentsGroupResolved helper that equals the handler.
		/// </summary>
		public void remove_InstrumentsGroupResolved(_ICQGCELEvents_InstrumentsGroupResolvedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_InstrumentsGroupResolvedDelegate != null && helper.m_InstrumentsGroupResolvedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region InstrumentsGroupChanged

		/// <summary>
		/// Adds an InstrumentsGroupChanged handler. The cookie from Advise is kept on the helper
		/// for later removal.
		/// </summary>
		public void add_InstrumentsGroupChanged(_ICQGCELEvents_InstrumentsGroupChangedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_InstrumentsGroupChangedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes an InstrumentsGroupChanged handler, unadvising its cookie after taking it out of
		/// the list.
		/// </summary>
		public void remove_InstrumentsGroupChanged(_ICQGCELEvents_InstrumentsGroupChangedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						if (helper.m_InstrumentsGroupChangedDelegate != null && helper.m_InstrumentsGroupChangedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

#endregion

#region BarsTimestampsResolved

		/// <summary>
		/// Adds a BarsTimestampsResolved handler. If Init or Advise throws, nothing is added to the
		/// list.
		/// </summary>
		public void add_BarsTimestampsResolved(_ICQGCELEvents_BarsTimestampsResolvedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
					Init();

				_ICQGCELEvents_SinkHelper helper = new _ICQGCELEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_BarsTimestampsResolvedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}

		/// <summary>
		/// Removes a BarsTimestampsResolved handler with the same scan, unadvise and teardown as
		/// every other remove accessor here.
		/// </summary>
		public void remove_BarsTimestampsResolved(_ICQGCELEvents_BarsTimestampsResolvedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					_ICQGCELEvents_SinkHelper helper;

					for (int index = 0; index < count; ++index)
					{
						helper = (_ICQGCELEvents_SinkHelper)(m_aEventSinkHelpers[index]);
						// The null check is needed because helpers for every other event share
						// this list and leave this field unset.
						if (helper.m_BarsTimestampsResolvedDelegate != null && helper.m_BarsTimestampsResolvedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);
							if (count == 1)
							{
								// After this release, the provider holds no connection until some
								// add accessor calls Init again.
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

#endregion

#endregion
    }

}
