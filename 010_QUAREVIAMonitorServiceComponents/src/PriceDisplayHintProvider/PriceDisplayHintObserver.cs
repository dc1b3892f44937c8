/*
 * Tracks the display hint for one symbol, combining up to two label subscriptions into one
 * observer with its own state and last value. In session high/low mode it first subscribes to the
 * session number, and only once that observer completes does it subscribe to quotes for that
 * session; in other modes it subscribes to quotes directly. After each change the state is
 * recomputed through getState and the value through buildLastValue, and StateChanged or
 * LastChanged fire only when the status or value differs. Changing a setting that affects the
 * labels tears down both subscriptions and rebuilds them.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using System.Collections.Generic;
using DataEventHandler = QUAREVIA.Framework.Domain.DataContract.Observers.DataEventHandler<QUAREVIA.Framework.Domain.DataContract.Observers.ObserverState>;
using SymbolDataEventHandler = QUAREVIA.Framework.Domain.DataContract.Observers.DataEventHandler<QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider.PriceDisplayHint>;
using QUAREVIA.Framework.Domain.Data.TimeSeries;

namespace QUAREVIA.Monitor.Service.Components.PriceDisplayHintProvider
{
    internal sealed class PriceDisplayHintObserver : IObserver<PriceDisplayHint>, IReleasable, IUnsubscribable
    {
        private readonly ILabelProvider _cdpLabelProvider;
        private readonly SymbolSpecification _symbolSpecification;
        /// <summary>
        /// Supplied by the owning provider; Release hands this observer back through it, and a null
        /// action makes Release do nothing.
        /// </summary>
        private readonly System.Action<PriceDisplayHintObserver> _releaseMethod;
        private QuoteMode _quoteMode;
        private HighLowMode _highLowMode;
        private bool _isAggressiveTradeSideRequired;
        private IObserver<PriceDisplayHint> _quoteObserver;
        /// <summary>
        /// Set only when session mode is active, and cleared by Unsubscribe.
        /// </summary>
        private IObserver<int> _sessionNumberObserver;
        /// <summary>
        /// Session number passed to the quote subscription; starts at 0 and is updated from the
        /// session observer.
        /// </summary>
        private int _currentSessionNumber;
        /// <summary>
        /// Empty whenever the state is not Completed, otherwise the quote observer's last value.
        /// </summary>
        private PriceDisplayHint _lastValue;
        private ObserverState _state;

        public event DataEventHandler StateChanged;

        public event SymbolDataEventHandler LastChanged;

        private PriceDisplayHintObserver(ILabelProvider cdpLabelProvider, SymbolSpecification symbolSpecification, QuoteMode quoteMode, HighLowMode highLowMode, bool isAggressiveTradeSideRequired, System.Action<PriceDisplayHintObserver> releaseMethod)
        {
            _cdpLabelProvider = QUAREVIAUtils.EnsureArgumentNotNull(cdpLabelProvider, "cdpLabelProvider");
            _symbolSpecification = QUAREVIAUtils.EnsureArgumentNotNull(symbolSpecification, "symbolSpecification");
            _releaseMethod = releaseMethod;
            _quoteMode = quoteMode;
            _highLowMode = highLowMode;
            _isAggressiveTradeSideRequired = isAggressiveTradeSideRequired;
            _lastValue = PriceDisplayHint.Empty;
            _currentSessionNumber = 0;
            // Requesting is only the initial value; the subscribe call in Create replaces it at
            // once.
            _state = new ObserverState(ObserverStatus.Requesting, "Data request is in progress.");
        }

        public PriceDisplayHint GetLast()
        {
            return _lastValue;
        }

        public ObserverState GetState()
        {
            return _state;
        }

        public void Release()
        {
            _releaseMethod?.Invoke(this);
        }

        /// <summary>
        /// Detaches handlers before releasing each subscription so no later callback reaches this
        /// instance. Raises no events; resubscribe compares the states itself.
        /// </summary>
        public void Unsubscribe()
        {
            if (_sessionNumberObserver != null)
            {
                _sessionNumberObserver.StateChanged -= sessionObserverStateChanged;
                _sessionNumberObserver.LastChanged -= sessionObserverLastChanged;
                _sessionNumberObserver.Release();
                _sessionNumberObserver = null;
                Log.Debug("[PriceDisplayHintObserver] Session Number Observer is released.");
            }
            unsubscribeQuoteObserver();
            // After unsubscribing, the observer reads as Error with an empty value until subscribe
            // runs again.
            _state = new ObserverState(ObserverStatus.Error, "Session number not requested.");
            _lastValue = PriceDisplayHint.Empty;
        }

        /// <summary>
        /// The only way to build an instance: subscription starts before the caller gets the
        /// observer, so no handler is attached yet for the first state.
        /// </summary>
        public static PriceDisplayHintObserver Create(ILabelProvider cdpLabelProvider, SymbolSpecification symbolSpecification, QuoteMode quoteMode, HighLowMode highLowMode, bool isAggressiveTradeSideRequired, System.Action<PriceDisplayHintObserver> releaseMethod)
        {
            PriceDisplayHintObserver priceDisplayHintObserver = new PriceDisplayHintObserver(cdpLabelProvider, symbolSpecification, quoteMode, highLowMode, isAggressiveTradeSideRequired, releaseMethod);
            priceDisplayHintObserver.subscribe();
            return priceDisplayHintObserver;
        }

        public void SetQuoteMode(QuoteMode quoteMode)
        {
            if (_quoteMode == quoteMode)
            {
                return;
            }
            _quoteMode = quoteMode;
            // With no trade quotes the mapper uses quote labels in either mode, so the
            // subscription would be identical; the new mode is still stored for later rebuilds.
            if (!_symbolSpecification.HasNoTradeQuotes)
            {
                resubscribe();
            }
        }

        public void SetAggressiveTradeSideRequired(bool isAggressiveTradeSideRequired)
        {
            if (_isAggressiveTradeSideRequired == isAggressiveTradeSideRequired)
            {
                return;
            }
            _isAggressiveTradeSideRequired = isAggressiveTradeSideRequired;
            resubscribe();
        }

        /// <summary>
        /// Like the other setters, an unchanged value causes no rebuild; switching into or out of
        /// Session mode also decides whether a session subscription exists.
        /// </summary>
        public void SetHighLowMode(HighLowMode highLowMode)
        {
            if (_highLowMode != highLowMode)
            {
                _highLowMode = highLowMode;
                resubscribe();
            }
        }

        /// <summary>
        /// In session mode this only starts the session-number request; the quote subscription
        /// follows from processSessionObserverStateChange once the number is known.
        /// </summary>
        private void subscribe()
        {
            if (!isSessionNumberRequired())
            {
                subscribeQuoteObserver();
                _state = getState();
                buildLastValue();
                return;
            }
            LabelSubscriptionParameters labelSubscriptionParameters = new LabelSubscriptionParameters()
            {
                DataUpdateMode = DataUpdateMode.RealTime
            };
            List<string> list = new List<string>
            {
                "sessionnumber"
            };
            // The number arrives as the sessionnumber label, mapped to an int by
            // SessionNumberDataMapper, which yields 0 if reading fails.
            _sessionNumberObserver = _cdpLabelProvider.Subscribe<int>(_symbolSpecification.AoExpressionId, list, PriceScale.RawData, new SessionNumberDataMapper(), labelSubscriptionParameters);
            _sessionNumberObserver.StateChanged += sessionObserverStateChanged;
            _sessionNumberObserver.LastChanged += sessionObserverLastChanged;
            // If the session number is already complete on return, the follow-up runs now instead
            // of waiting for a StateChanged event.
            if (_sessionNumberObserver.GetState().Status == ObserverStatus.Completed)
            {
                processSessionObserverStateChange(_sessionNumberObserver.GetState().Status);
            }
            Log.Debug("[PriceDisplayHintObserver] Subscribed to session number. symbol:{0}", _symbolSpecification.AoExpressionId);
            _state = getState();
            buildLastValue();
        }

        private void subscribeQuoteObserver()
        {
            if (_quoteObserver != null)
            {
                return;
            }
            LabelSubscriptionParameters labelSubscriptionParameters = new LabelSubscriptionParameters()
            {
                DataUpdateMode = DataUpdateMode.RealTime
            };
            // The session number is attached only in session mode; e.g. after the session observer
            // reports 3, quotes are requested for session 3.
            if (isSessionNumberRequired())
            {
                labelSubscriptionParameters.SessionNumber = _currentSessionNumber;
            }
            // A fresh mapper from the current settings keeps the requested labels and the column
            // positions Create reads in agreement.
            PriceDisplayHintDataMapper priceDisplayHintDataMapper = new PriceDisplayHintDataMapper(_highLowMode, _quoteMode, _isAggressiveTradeSideRequired, _symbolSpecification.HasNoTradeQuotes);
            System.Collections.Generic.IList<string> labels = priceDisplayHintDataMapper.GetLabels();
            _quoteObserver = _cdpLabelProvider.Subscribe<PriceDisplayHint>(_symbolSpecification.AoExpressionId, labels, PriceScale.RawData, priceDisplayHintDataMapper, labelSubscriptionParameters);
            _quoteObserver.StateChanged += quoteObserverStateChanged;
            _quoteObserver.LastChanged += quoteObserverLastChanged;
            Log.Debug("[PriceDisplayHintObserver] Subscribed to data. FullSymbol:{0}, AoExpressionId:{1}.", _symbolSpecification.FullSymbol, _symbolSpecification.AoExpressionId);
        }

        private void unsubscribeQuoteObserver()
        {
            if (_quoteObserver != null)
            {
                _quoteObserver.StateChanged -= quoteObserverStateChanged;
                _quoteObserver.LastChanged -= quoteObserverLastChanged;
                _quoteObserver.Release();
                _quoteObserver = null;
                Log.Debug("[PriceDisplayHintObserver] Quote Observer is released.");
            }
        }

        /// <summary>
        /// Old status and value are captured before Unsubscribe resets them, so callers see one
        /// event: StateChanged if the status moved, otherwise LastChanged if only the value did.
        /// </summary>
        private void resubscribe()
        {
            ObserverStatus status = _state.Status;
            PriceDisplayHint lastValue = _lastValue;
            Unsubscribe();
            subscribe();
            if (status != _state.Status)
            {
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
                return;
            }
            if (!lastValue.Equals(_lastValue))
            {
                EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<PriceDisplayHint>(_lastValue));
            }
        }

        private bool isSessionNumberRequired()
        {
            return _highLowMode == HighLowMode.Session;
        }

        /// <summary>
        /// In session mode a missing or incomplete session observer decides the state, e.g. session
        /// Requesting gives Requesting even if quotes are done; only after that does the quote
        /// observer's state count.
        /// </summary>
        private ObserverState getState()
        {
            if (isSessionNumberRequired())
            {
                if (_sessionNumberObserver == null)
                {
                    return new ObserverState(ObserverStatus.Error, "Session number not requested.");
                }
                if (_sessionNumberObserver.GetState().Status != ObserverStatus.Completed)
                {
                    return _sessionNumberObserver.GetState();
                }
            }
            if (_quoteObserver == null)
            {
                return new ObserverState(ObserverStatus.Error, "Quotes not requested.");
            }
            return _quoteObserver.GetState();
        }

        private void buildLastValue()
        {
            // Partial data is never exposed: any status other than Completed yields Empty.
            if (_state.Status != ObserverStatus.Completed)
            {
                _lastValue = PriceDisplayHint.Empty;
                return;
            }
            _lastValue = _quoteObserver.GetLast();
        }

        private void sessionObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            processSessionObserverStateChange(e.Data.Status);
        }

        private void processSessionObserverStateChange(ObserverStatus status)
        {
            // An Error is only logged here; the state recomputed below still passes it to
            // listeners through StateChanged.
            if (status == ObserverStatus.Error)
            {
                Log.Warn("[PriceDisplayHintObserver] _sessionNumberObserver changed its state to: {0}", status);
            }
            // Captured before the quote subscription may start, so the comparison below spans the
            // whole change.
            ObserverStatus previousStatus = _state.Status;
            // A completed session observer supplies the session number, then quotes are requested;
            // subscribeQuoteObserver does nothing if quotes are already subscribed.
            if (status == ObserverStatus.Completed)
            {
                _currentSessionNumber = _sessionNumberObserver.GetLast();
                subscribeQuoteObserver();
                _state = getState();
                buildLastValue();
            }
            _state = getState();
            if (previousStatus != _state.Status)
            {
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
            }
        }

        private void sessionObserverLastChanged(object sender, DataEventArgs<int> e)
        {
            int last = _sessionNumberObserver.GetLast();
            // The quote subscription was made with the old session number, so it is replaced with
            // one for the new session.
            if (_currentSessionNumber != last)
            {
                Log.Info("[PriceDisplayHintObserver] Session number has changed from {0} to {1} for symbol {2}.", _currentSessionNumber, last, _symbolSpecification.AoExpressionId);
                _currentSessionNumber = last;
                unsubscribeQuoteObserver();
                subscribeQuoteObserver();
                ObserverStatus status = _state.Status;
                _state = getState();
                buildLastValue();
                if (status != _state.Status)
                {
                    EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
                }
            }
        }

        /// <summary>
        /// Recomputes the combined state, which in session mode still depends on the session
        /// observer.
        /// </summary>
        private void quoteObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            ObserverStatus status = _state.Status;
            _state = getState();
            buildLastValue();
            if (status != _state.Status)
            {
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
            }
        }

        private void quoteObserverLastChanged(object sender, DataEventArgs<PriceDisplayHint> e)
        {
            // Compared by Equals with the previous value, so identical updates, and updates while
            // not Completed, raise nothing.
            PriceDisplayHint lastValue = _lastValue;
            buildLastValue();
            if (!lastValue.Equals(_lastValue))
            {
                EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<PriceDisplayHint>(_lastValue));
            }
        }
    }
}
