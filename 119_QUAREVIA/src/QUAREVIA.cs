/*
 * Connects COM connection-point events to .NET delegates. The sink helper implements the
 * instrument-events interface and passes each callback's arguments unchanged to its matching
 * delegate field, or does nothing when that field is null. The event provider handles add and
 * remove for a second event interface. Each add locks the provider, builds a new sink holding only
 * the new delegate, advises it on the shared connection point, and keeps the returned cookie and
 * the sink in a list. Each remove finds the first sink whose field equals the delegate and
 * unadvises it by cookie. When that sink was the last one, remove releases the connection point
 * and drops the list, so the next add starts again through Init.
 */
namespace QUAREVIA
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    /// <summary>
    /// FHidden hides this type from type-library browsers, and ClassInterfaceType.None stops a
    /// generated class interface, so COM sees only the implemented event interface. Each callback
    /// reads its own delegate field once and invokes it only when it is non-null. An instance with
    /// only some fields set therefore ignores every other event it receives.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ICQGCELInstrumentEvents_SinkHelper : _ICQGCELInstrumentEvents
    {
        /// <summary>
        /// Cookie for the connection this sink was advised on. The constructor sets it to zero, and
        /// whoever calls Advise must store the returned value here. Unadvise needs that value to
        /// detach this same sink.
        /// </summary>
        public int m_dwCookie;

        public void InstrumentSubscribed(string bstrSymbol, QUAREVIAInstrument Instrument)
        {
            // The field is copied to a local before the null check. If another thread nulls the
            // field between the check and the call, the call still goes to the delegate that was
            // read, not to null.
            _ICQGCELInstrumentEvents_InstrumentSubscribedEventHandler instrumentSubscribedDelegate = this.m_InstrumentSubscribedDelegate;
            if (instrumentSubscribedDelegate != null)
            {
                instrumentSubscribedDelegate(bstrSymbol, Instrument);
            }
        }
        /// <summary>
        /// Same read-once, check, then invoke pattern. The instrument, the changed quotes and the
        /// changed properties go to the handler exactly as COM supplied them.
        /// </summary>
        public void InstrumentChanged(QUAREVIAInstrument Instrument, QUAREVIAQuotes ChangedQuotes, QUAREVIAInstrumentProperties ChangedProperties)
        {
            _ICQGCELInstrumentEvents_InstrumentChangedEventHandler instrumentChangedDelegate = this.m_InstrumentChangedDelegate;
            if (instrumentChangedDelegate != null)
            {
                instrumentChangedDelegate(Instrument, ChangedQuotes, ChangedProperties);
            }
        }
        /// <summary>
        /// Passes two separate depth-of-market sets to the handler, the changed quotes and the
        /// removed quotes, in that order. Neither set is inspected or merged here.
        /// </summary>
        public void InstrumentDOMChanged(QUAREVIAInstrument Instrument, CQGDOMQuotes ChangedDOMQuotes, CQGDOMQuotes RemovedDOMQuotes)
        {
            _ICQGCELInstrumentEvents_InstrumentDOMChangedEventHandler instrumentDOMChangedDelegate = this.m_InstrumentDOMChangedDelegate;
            if (instrumentDOMChangedDelegate != null)
            {
                instrumentDOMChangedDelegate(Instrument, ChangedDOMQuotes, RemovedDOMQuotes);
            }
        }
        /// <summary>
        /// Forwards only the symbol string. The handler gets no instrument object for this event.
        /// </summary>
        public void IncorrectSymbol(string bstrSymbol)
        {
            _ICQGCELInstrumentEvents_IncorrectSymbolEventHandler incorrectSymbolDelegate = this.m_IncorrectSymbolDelegate;
            if (incorrectSymbolDelegate != null)
            {
                incorrectSymbolDelegate(bstrSymbol);
            }
        }
        /// <summary>
        /// The commodity code, the instrument type value and the resolved collection are forwarded
        /// unchanged. No check is made here that the type matches the collection contents.
        /// </summary>
        public void CommodityInstrumentsResolved(string bstrCommodityCode, eInstrumentType pType, QUAREVIACommodityInstruments pCommodityInstruments)
        {
            _ICQGCELInstrumentEvents_CommodityInstrumentsResolvedEventHandler commodityInstrumentsResolvedDelegate = this.m_CommodityInstrumentsResolvedDelegate;
            if (commodityInstrumentsResolvedDelegate != null)
            {
                commodityInstrumentsResolvedDelegate(bstrCommodityCode, pType, pCommodityInstruments);
            }
        }
        /// <summary>
        /// Forwards the resolved group together with its error object. Both arrive in a single
        /// call, so the handler decides how to treat a group that comes with an error.
        /// </summary>
        public void InstrumentsGroupResolved(QUAREVIAInstrumentsGroup pInstrumentsGroup, QUAREVIAError pError)
        {
            _ICQGCELInstrumentEvents_InstrumentsGroupResolvedEventHandler instrumentsGroupResolvedDelegate = this.m_InstrumentsGroupResolvedDelegate;
            if (instrumentsGroupResolvedDelegate != null)
            {
                instrumentsGroupResolvedDelegate(pInstrumentsGroup, pError);
            }
        }
        /// <summary>
        /// The change type goes to the handler together with the group and the collection of
        /// changed instrument strings. This helper does not act on the change type itself.
        /// </summary>
        public void InstrumentsGroupChanged(eChangeType pChangeType, QUAREVIAInstrumentsGroup pInstrumentsGroup, QUAREVIAStringCollection pChangedInstruments)
        {
            _ICQGCELInstrumentEvents_InstrumentsGroupChangedEventHandler instrumentsGroupChangedDelegate = this.m_InstrumentsGroupChangedDelegate;
            if (instrumentsGroupChangedDelegate != null)
            {
                instrumentsGroupChangedDelegate(pChangeType, pInstrumentsGroup, pChangedInstruments);
            }
        }

        /// <summary>
        /// Internal, so only this assembly can create helpers. Every field is set explicitly to its
        /// default, so a new helper has a zero cookie and forwards no event until a delegate field
        /// is assigned.
        /// </summary>
        internal _ICQGCELInstrumentEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_InstrumentSubscribedDelegate = null;
            this.m_InstrumentChangedDelegate = null;
            this.m_InstrumentDOMChangedDelegate = null;
            this.m_IncorrectSymbolDelegate = null;
            this.m_CommodityInstrumentsResolvedDelegate = null;
            this.m_InstrumentsGroupResolvedDelegate = null;
            this.m_InstrumentsGroupChangedDelegate = null;
        }

        // Delegates
        public _ICQGCELInstrumentEvents_CommodityInstrumentsResolvedEventHandler m_CommodityInstrumentsResolvedDelegate;
        /// <summary>
        /// The delegate fields are public so the code that creates a helper can assign a handler
        /// directly. A null field means the matching callback returns without doing anything.
        /// </summary>
        public _ICQGCELInstrumentEvents_IncorrectSymbolEventHandler m_IncorrectSymbolDelegate;
        public _ICQGCELInstrumentEvents_InstrumentChangedEventHandler m_InstrumentChangedDelegate;
        public _ICQGCELInstrumentEvents_InstrumentDOMChangedEventHandler m_InstrumentDOMChangedDelegate;
        public _ICQGCELInstrumentEvents_InstrumentSubscribedEventHandler m_InstrumentSubscribedDelegate;
        public _ICQGCELInstrumentEvents_InstrumentsGroupChangedEventHandler m_InstrumentsGroupChangedDelegate;
        public _ICQGCELInstrumentEvents_InstrumentsGroupResolvedEventHandler m_InstrumentsGroupResolvedDelegate;
    }

    internal sealed partial class _ICQGCELEvents_EventProvider : _ICQGCELEvents_Event, IDisposable
    {
        /// <summary>
        /// Subscribes one handler by advising a brand-new sink that carries only this delegate.
        /// Adding the same delegate twice creates two sinks with two cookies, and the handler then
        /// runs twice per event.
        /// </summary>
        public void add_StrategyDefinitionProgress(_ICQGCELEvents_StrategyDefinitionProgressEventHandler TempDelegate)
        {
            _ICQGCELEvents_SinkHelper aEventSink;
            int hr;
            bool gotLock = false;

            try
            {
                // Monitor.Enter with the ref flag sets gotLock only once the lock is really held.
                // The finally block can then release it correctly even if an exception occurs
                // around the acquire.
                Monitor.Enter(this, ref gotLock);
                // The connection point is created lazily on the first add, and again after the
                // last remove has released it. The lines below use both m_ConnectionPoint and
                // m_aEventSinkHelpers, so Init must leave both non-null.
                if (null == this.m_ConnectionPoint)
                {
                    this.Init();
                }

                // Each subscription gets its own sink, so remove can unadvise exactly one handler
                // without affecting the others.
                aEventSink = new _ICQGCELEvents_SinkHelper();
                hr = 0;
                // The out value is the connection cookie, not a status code. Advise may throw, and
                // in that case no cookie is stored and the sink is never added to the list.
                m_ConnectionPoint.Advise(aEventSink, out hr);
                aEventSink.m_dwCookie = hr;
                // Only this field is set on the new sink. When COM calls the sink for any other
                // event of the interface, it finds that event's field null.
                aEventSink.m_StrategyDefinitionProgressDelegate = TempDelegate;
                // The list is the only record of advised sinks and their cookies. A sink missing
                // from it could never be unadvised through remove.
                m_aEventSinkHelpers.Add(aEventSink);
            }
            finally
            {
                // Exits only when the Enter above really took the lock, which avoids a
                // SynchronizationLockException on an unowned monitor.
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Unsubscribes one handler. It finds the first sink whose strategy-definition field equals
        /// the delegate, detaches that sink, and tears down the connection when it was the only
        /// sink. If nothing matches, it makes no change.
        /// </summary>
        public void remove_StrategyDefinitionProgress(_ICQGCELEvents_StrategyDefinitionProgressEventHandler TempDelegate)
        {
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                // A null list means nothing has been added yet, or the last sink was removed. In
                // either case remove does nothing, and it never calls Init.
                if (null != this.m_aEventSinkHelpers)
                {
                    // count is read once before the loop and is not updated after RemoveAt. That
                    // causes no harm because the loop breaks right after removing.
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        _ICQGCELEvents_SinkHelper helper;
                        do
                        {
                            helper = (_ICQGCELEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            // Sinks created for other events have this field null and are skipped.
                            // Delegate.Equals matches the same target and method, so a newly built
                            // delegate for the same method on the same object also matches.
                            if ((null != helper.m_StrategyDefinitionProgressDelegate) && helper.m_StrategyDefinitionProgressDelegate.Equals(TempDelegate))
                            {
                                // The sink is taken out of the list before Unadvise. If Unadvise
                                // throws, the sink is already gone from the list even though COM
                                // may still hold it.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Compares the count from before the removal. Example: one sink in
                                // the list gives count 1, so after removing it the connection
                                // point is released. With two sinks, count is 2 and the connection
                                // stays open for the remaining sink.
                                if (1 >= count)
                                {
                                    // Releases the runtime callable wrapper for the connection
                                    // point. The fields are set to null so the next add calls Init
                                    // again.
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Stops at the first match. A delegate that was added twice needs
                                // two removes to detach both sinks.
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same add pattern for the trading-system insert notification. The new sink carries only
        /// that delegate, and its cookie comes from a separate Advise call.
        /// </summary>
        public void add_TradingSystemInsertNotification(_ICQGCELEvents_TradingSystemInsertNotificationEventHandler TempDelegate)
        {
            _ICQGCELEvents_SinkHelper aEventSink;
            int hr;
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null == this.m_ConnectionPoint)
                {
                    this.Init();
                }

                aEventSink = new _ICQGCELEvents_SinkHelper();
                hr = 0;
                // A failing Advise throws before the sink is stored. The finally block below still
                // releases the lock.
                m_ConnectionPoint.Advise(aEventSink, out hr);
                aEventSink.m_dwCookie = hr;
                aEventSink.m_TradingSystemInsertNotificationDelegate = TempDelegate;
                m_aEventSinkHelpers.Add(aEventSink);
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removes the first sink whose insert-notification field equals the delegate. Sinks
        /// registered for other events are skipped because that field is null in them.
        /// </summary>
        public void remove_TradingSystemInsertNotification(_ICQGCELEvents_TradingSystemInsertNotificationEventHandler TempDelegate)
        {
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null != this.m_aEventSinkHelpers)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        _ICQGCELEvents_SinkHelper helper;
                        do
                        {
                            helper = (_ICQGCELEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if ((null != helper.m_TradingSystemInsertNotificationDelegate) && helper.m_TradingSystemInsertNotificationDelegate.Equals(TempDelegate))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Example: sinks [progress d1, insert d2], remove d2. count is 2,
                                // index 1 matches, the sink is removed and unadvised, and the
                                // connection point stays open for d1.
                                if (1 >= count)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same add pattern for the remove notification. Every add opens a separate connection on
        /// the shared connection point.
        /// </summary>
        public void add_TradingSystemRemoveNotification(_ICQGCELEvents_TradingSystemRemoveNotificationEventHandler TempDelegate)
        {
            _ICQGCELEvents_SinkHelper aEventSink;
            int hr;
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null == this.m_ConnectionPoint)
                {
                    this.Init();
                }

                aEventSink = new _ICQGCELEvents_SinkHelper();
                hr = 0;
                m_ConnectionPoint.Advise(aEventSink, out hr);
                aEventSink.m_dwCookie = hr;
                aEventSink.m_TradingSystemRemoveNotificationDelegate = TempDelegate;
                m_aEventSinkHelpers.Add(aEventSink);
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removes one remove-notification sink by delegate equality. If no sink matches, the list
        /// and the connection are left unchanged.
        /// </summary>
        public void remove_TradingSystemRemoveNotification(_ICQGCELEvents_TradingSystemRemoveNotificationEventHandler TempDelegate)
        {
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null != this.m_aEventSinkHelpers)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        _ICQGCELEvents_SinkHelper helper;
                        do
                        {
                            helper = (_ICQGCELEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if ((null != helper.m_TradingSystemRemoveNotificationDelegate) && helper.m_TradingSystemRemoveNotificationDelegate.Equals(TempDelegate))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // When this was the only sink, the list goes from one entry to
                                // none. Both fields become null, and a later remove of any event
                                // returns early at the null check.
                                if (1 >= count)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes a handler for trade-relation add notifications on a new sink of its own.
        /// </summary>
        public void add_TradingSystemTradeRelationAddNotification(_ICQGCELEvents_TradingSystemTradeRelationAddNotificationEventHandler TempDelegate)
        {
            _ICQGCELEvents_SinkHelper aEventSink;
            int hr;
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null == this.m_ConnectionPoint)
                {
                    this.Init();
                }

                aEventSink = new _ICQGCELEvents_SinkHelper();
                hr = 0;
                m_ConnectionPoint.Advise(aEventSink, out hr);
                aEventSink.m_dwCookie = hr;
                aEventSink.m_TradingSystemTradeRelationAddNotificationDelegate = TempDelegate;
                m_aEventSinkHelpers.Add(aEventSink);
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Detaches the first sink whose trade-relation add field equals the delegate, using that
        /// sink's stored cookie.
        /// </summary>
        public void remove_TradingSystemTradeRelationAddNotification(_ICQGCELEvents_TradingSystemTradeRelationAddNotificationEventHandler TempDelegate)
        {
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null != this.m_aEventSinkHelpers)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        _ICQGCELEvents_SinkHelper helper;
                        do
                        {
                            helper = (_ICQGCELEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if ((null != helper.m_TradingSystemTradeRelationAddNotificationDelegate) && helper.m_TradingSystemTradeRelationAddNotificationDelegate.Equals(TempDelegate))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count here is the size before removal. The teardown branch is
                                // therefore taken exactly when the list held only the matched
                                // sink.
                                if (1 >= count)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes a tradable-exchanges-resolved handler. Init runs first when no connection
        /// point is held.
        /// </summary>
        public void add_TradableExchangesResolved(_ICQGCELEvents_TradableExchangesResolvedEventHandler TempDelegate)
        {
            _ICQGCELEvents_SinkHelper aEventSink;
            int hr;
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null == this.m_ConnectionPoint)
                {
                    this.Init();
                }

                aEventSink = new _ICQGCELEvents_SinkHelper();
                hr = 0;
                m_ConnectionPoint.Advise(aEventSink, out hr);
                aEventSink.m_dwCookie = hr;
                aEventSink.m_TradableExchangesResolvedDelegate = TempDelegate;
                m_aEventSinkHelpers.Add(aEventSink);
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Unsubscribes a tradable-exchanges-resolved handler. Only the first equal delegate is
        /// detached.
        /// </summary>
        public void remove_TradableExchangesResolved(_ICQGCELEvents_TradableExchangesResolvedEventHandler TempDelegate)
        {
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null != this.m_aEventSinkHelpers)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        _ICQGCELEvents_SinkHelper helper;
                        do
                        {
                            helper = (_ICQGCELEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if ((null != helper.m_TradableExchangesResolvedDelegate) && helper.m_TradableExchangesResolvedDelegate.Equals(TempDelegate))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (1 >= count)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes a historical-sessions-resolved handler under the provider lock.
        /// </summary>
        public void add_HistoricalSessionsResolved(_ICQGCELEvents_HistoricalSessionsResolvedEventHandler TempDelegate)
        {
            _ICQGCELEvents_SinkHelper aEventSink;
            int hr;
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null == this.m_ConnectionPoint)
                {
                    this.Init();
                }

                aEventSink = new _ICQGCELEvents_SinkHelper();
                hr = 0;
                m_ConnectionPoint.Advise(aEventSink, out hr);
                aEventSink.m_dwCookie = hr;
                aEventSink.m_HistoricalSessionsResolvedDelegate = TempDelegate;
                m_aEventSinkHelpers.Add(aEventSink);
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Unsubscribes a historical-sessions-resolved handler. Example: three sinks with the match
        /// at index 2 gives three checks, one RemoveAt and one Unadvise, and the connection is
        /// kept.
        /// </summary>
        public void remove_HistoricalSessionsResolved(_ICQGCELEvents_HistoricalSessionsResolvedEventHandler TempDelegate)
        {
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null != this.m_aEventSinkHelpers)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        _ICQGCELEvents_SinkHelper helper;
                        do
                        {
                            helper = (_ICQGCELEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if ((null != helper.m_HistoricalSessionsResolvedDelegate) && helper.m_HistoricalSessionsResolvedDelegate.Equals(TempDelegate))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (1 >= count)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes a summaries-statement-resolved handler on a new sink and stores its cookie.
        /// </summary>
        public void add_SummariesStatementResolved(_ICQGCELEvents_SummariesStatementResolvedEventHandler TempDelegate)
        {
            _ICQGCELEvents_SinkHelper aEventSink;
            int hr;
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null == this.m_ConnectionPoint)
                {
                    this.Init();
                }

                aEventSink = new _ICQGCELEvents_SinkHelper();
                hr = 0;
                m_ConnectionPoint.Advise(aEventSink, out hr);
                aEventSink.m_dwCookie = hr;
                aEventSink.m_SummariesStatementResolvedDelegate = TempDelegate;
                m_aEventSinkHelpers.Add(aEventSink);
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Unsubscribes a summaries-statement-resolved handler and releases the connection point if
        /// no sinks remain.
        /// </summary>
        public void remove_SummariesStatementResolved(_ICQGCELEvents_SummariesStatementResolvedEventHandler TempDelegate)
        {
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null != this.m_aEventSinkHelpers)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        _ICQGCELEvents_SinkHelper helper;
                        do
                        {
                            helper = (_ICQGCELEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if ((null != helper.m_SummariesStatementResolvedDelegate) && helper.m_SummariesStatementResolvedDelegate.Equals(TempDelegate))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (1 >= count)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes a positions-statement-resolved handler. The lock keeps Init, Advise and the
        /// list update from interleaving with other adds or removes.
        /// </summary>
        public void add_PositionsStatementResolved(_ICQGCELEvents_PositionsStatementResolvedEventHandler TempDelegate)
        {
            _ICQGCELEvents_SinkHelper aEventSink;
            int hr;
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null == this.m_ConnectionPoint)
                {
                    this.Init();
                }

                aEventSink = new _ICQGCELEvents_SinkHelper();
                hr = 0;
                m_ConnectionPoint.Advise(aEventSink, out hr);
                aEventSink.m_dwCookie = hr;
                aEventSink.m_PositionsStatementResolvedDelegate = TempDelegate;
                m_aEventSinkHelpers.Add(aEventSink);
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Unsubscribes a positions-statement-resolved handler. The loop and teardown are the same
        /// as for the other events.
        /// </summary>
        public void remove_PositionsStatementResolved(_ICQGCELEvents_PositionsStatementResolvedEventHandler TempDelegate)
        {
            bool gotLock = false;

            try
            {
                Monitor.Enter(this, ref gotLock);
                if (null != this.m_aEventSinkHelpers)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        _ICQGCELEvents_SinkHelper helper;
                        do
                        {
                            helper = (_ICQGCELEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if ((null != helper.m_PositionsStatementResolvedDelegate) && helper.m_PositionsStatementResolvedDelegate.Equals(TempDelegate))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (1 >= count)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException when container does not implement
        /// IConnectionPointContainer. The provider is then never constructed.
        /// </summary>
        public _ICQGCELEvents_EventProvider(object container)
        {
            // The container is held only weakly, without resurrection tracking, so this provider
            // alone does not keep the container alive.
            this.m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) container, false);
        }

        /// <summary>
        /// Runs this object's finalization logic at once through a reflective call to Finalize. It
        /// then removes the object from the finalization queue so the garbage collector does not
        /// run it again.
        /// </summary>
        public void Dispose()
        {
            // Object.Finalize is protected, so it is found with NonPublic and Instance binding
            // flags. MethodInfo.Invoke on this virtual method dispatches to the most derived
            // override for this instance.
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            GC.SuppressFinalize(this);
        }
    }
}
