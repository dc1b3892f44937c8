/*
 * Formats, increments, parses and rounds order sizes and position volumes for each symbol, using
 * scale data from one observer per symbol kept in a dictionary. AddSymbol, RemoveSymbol,
 * ReplaceSymbol and OnTradingEnablementChanged create or release these observers, and an observer
 * is created only while trading and the symbol are both enabled. A symbol with no observer, or
 * whose observer has no last value, formats to an empty string and fails to round or parse. The
 * display width is five integer digits, plus one separator, plus a fractional length taken from
 * the scale data when the symbol is resolved and supports fractional volume. When an observer
 * reaches Ok status or gets a new value, FormatParametersChanged is raised with that observer's
 * symbol, and Dispose releases every observer.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal sealed class OrderSizeAndPositionFormatter : IOrderSizeAndPositionFormatter, IDisposable
    {
        public event EventHandler<DataEventArgs<SymbolId>> FormatParametersChanged;
        /// <summary>
        /// Integer-digit budget for an order size; getMaxOrderSizeLength adds one character for the
        /// separator and then the fractional digits.
        /// </summary>
        private const int MAX_INTEGER_ORDER_SIZE_LENGTH = 5;

        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly IScaleProvider _scaleProvider;
        private readonly IOrderGraphics _orderGraphics;
        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;
        /// <summary>
        /// Only symbols subscribed while trading was enabled have an entry here, and getScaleData
        /// returns null for every other symbol.
        /// </summary>
        private readonly Dictionary<SymbolId, IObserver<ScaleData>> _scaleObserversMap;

        public OrderSizeAndPositionFormatter(ISymbolSupervisor symbolSupervisor, IScaleProvider scaleProvider,
            IOrderGraphics orderGraphics, ITradingEnablementsHolder tradingEnablementsHolder, IOrdPosTrkUtility ordPosTrkUtility)
        {
            _symbolSupervisor = symbolSupervisor;
            _scaleProvider = scaleProvider;
            _orderGraphics = orderGraphics;
            _tradingEnablementsHolder = tradingEnablementsHolder;
            _ordPosTrkUtility = ordPosTrkUtility;
            _scaleObserversMap = new Dictionary<SymbolId, IObserver<ScaleData>>();
        }

        public string FormatOrderSize(SymbolId symbolId, decimal orderSize)
        {
            ScaleData scaleData = getScaleData(symbolId);
            // No observer for the symbol, or no scale value received yet, so there is nothing to
            // size the output against.
            if (scaleData == null)
                return string.Empty;
            
            int fractionalPartLength = getFractionalPartLength(symbolId);
            // For example, a fractional length of 2 gives a total width of 5 + 1 + 2 = 8, and a
            // non-fractional symbol gives 6.
            int orderSizeLength = getMaxOrderSizeLength(symbolId);
            return _orderGraphics.FormatOrderSize(orderSize, orderSizeLength, fractionalPartLength);
        }

        public string FormatOrderSizePlain(SymbolId symbolId, decimal orderSize)
        {
            ScaleData scaleData = getScaleData(symbolId);
            if (scaleData == null)
                return string.Empty;

            int fractionalPartLength = getFractionalPartLength(symbolId);
            int orderSizeLength = getMaxOrderSizeLength(symbolId);
            return _orderGraphics.FormatOrderSizePlain(orderSize, orderSizeLength, fractionalPartLength);
        }

        public string FormatPositionVolume(SymbolId symbolId, decimal orderSize)
        {
            ScaleData scaleData = getScaleData(symbolId);
            if (scaleData == null)
                return string.Empty;

            int fractionalPartLength = getFractionalPartLength(symbolId);
            int orderSizeLength = getMaxOrderSizeLength(symbolId);
            return _orderGraphics.FormatPositionVolume(orderSize, orderSizeLength, fractionalPartLength);
        }


        public string IncrementAndFormatOrderSize(SymbolId symbolId, decimal currentOrderSize, int increaseDistance)
        {
            ScaleData scaleData = getScaleData(symbolId);
            if (scaleData == null)
                return string.Empty;

            int fractionalPartLength = getFractionalPartLength(symbolId);
            int orderSizeLength = getMaxOrderSizeLength(symbolId);
            // The scale data's VolumeDeltaMinSize is passed with the same width and fractional
            // length used for formatting, and the result is rendered with the plain format rather
            // than FormatOrderSize.
            decimal newOrderSize = _orderGraphics.IncrementOrderSize(currentOrderSize, increaseDistance, orderSizeLength, fractionalPartLength,
                                                                        scaleData.VolumeDeltaMinSize);

            return _orderGraphics.FormatOrderSizePlain(newOrderSize, orderSizeLength, fractionalPartLength);
        }

        public bool TryParseOrderSize(SymbolId symbolId, string formattedOrderSize, out decimal orderSize)
        {
            // If parsing succeeds but rounding yields null because the symbol has no scale data,
            // the method returns false while orderSize still holds the unrounded parsed value.
            if (!_orderGraphics.TryParseOrderSize(formattedOrderSize, out orderSize))
                return false;

            decimal? roundedOrderSize = roundOrderSize(symbolId, orderSize);
            if (!roundedOrderSize.HasValue)
                return false;

            orderSize = roundedOrderSize.Value;
            return true;
        }

        public decimal? RoundOrderSize(SymbolId symbolId, decimal orderSize)
        {
            // After rounding to the volume step, the value is sent through the plain format and
            // parsed back, so the result keeps only what that format can display. It returns null
            // when the symbol has no scale data or the formatted text does not parse.
            decimal? roundedOrderSize = roundOrderSize(symbolId, orderSize);
            if (!roundedOrderSize.HasValue)
                return null;

            string formattedOrderSize = FormatOrderSizePlain(symbolId, roundedOrderSize.Value);
            decimal roundedAndParsedOrderSize;
            if (!_orderGraphics.TryParseOrderSize(formattedOrderSize, out roundedAndParsedOrderSize))
                return null;

            return roundedAndParsedOrderSize;
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Copies the keys first, because RemoveSymbol deletes dictionary entries and would
            // break a direct enumeration.
            foreach (SymbolId symbolId in new List<SymbolId>(_scaleObserversMap.Keys))
            {
                RemoveSymbol(symbolId);
            }
        }

        #endregion

        #region IOrderSizeFormatterSymbolsSynchronizer implementation

        public void AddSymbol(SymbolId symbolId)
        {
            subscribeScaleDataObserver(symbolId);
        }

        public void RemoveSymbol(SymbolId symbolId)
        {
            unsubscribeScaleDataObserver(symbolId);
        }

        public void ReplaceSymbol(SymbolId symbolId)
        {
            // Releases the current observer before creating a new one, so
            // subscribeScaleDataObserver never finds a duplicate entry here.
            unsubscribeScaleDataObserver(symbolId);
            subscribeScaleDataObserver(symbolId);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Uses the same fractional length as formatting, capped by the scale data's VolumeDisplay.
        /// For example, an extra resolution of 4 with a VolumeDisplay of 2 returns 2. It returns 0
        /// when there is no scale data or the symbol is unresolved.
        /// </summary>
        public int GetLimitedFractionalPartLength(SymbolId symbolId)
        {
            var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
            ScaleData scaleData = getScaleData(symbolId);
            if (scaleData == null || symbolSpecification.ResolveState != ResolveState.Resolved)
                return 0;

            int fractionalPartLength = getFractionalPartLength(symbolId);
            return Math.Min(fractionalPartLength, scaleData.VolumeDisplay);
        }
        #endregion
        #region Private methods
        /// <summary>
        /// The result is non-zero only when scale data exists, the specification is Resolved and
        /// fractional volume is supported; it then equals ExtraResolutionForHighPrecision.
        /// </summary>
        private int getFractionalPartLength(SymbolId symbolId)
        {
            var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
            ScaleData scaleData = getScaleData(symbolId);
            if (scaleData == null || symbolSpecification.ResolveState != ResolveState.Resolved)
                return 0;

            if (!symbolSpecification.IsFractionalVolumeSupported)
                return 0;

            return scaleData.ExtraResolutionForHighPrecision;
        }

        private int getMaxOrderSizeLength(SymbolId symbolId)
        {
            return MAX_INTEGER_ORDER_SIZE_LENGTH + 1 + getFractionalPartLength(symbolId);
        }

        private ScaleData getScaleData(SymbolId symbolId)
        {
            IObserver<ScaleData> scaleDataObserver;
            if (!_scaleObserversMap.TryGetValue(symbolId, out scaleDataObserver))
                return null;

            return scaleDataObserver.GetLast();
        }

        private decimal? roundOrderSize(SymbolId symbolId, decimal orderSize)
        {
            ScaleData scaleData = getScaleData(symbolId);
            if (scaleData == null)
                return null;

            return _ordPosTrkUtility.RoundOrderSize(orderSize, scaleData.VolumeDeltaMinSize);
        }

        private void subscribeScaleDataObserver(SymbolId symbolId)
        {
            // If trading or the symbol is disabled, no observer is created, and every lookup then
            // treats the symbol as having no scale data.
            if (!_tradingEnablementsHolder.IsTradingEnabled || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
                return;

            // A duplicate is logged and its old observer released, so the Add below does not throw
            // on an existing key.
            if (_scaleObserversMap.ContainsKey(symbolId))
            {
                Log.Error("[OrderSizeFormatter.subscribeScaleDataObserver] Added symbol {0} for which scale data observer already exists.", symbolId);
                unsubscribeScaleDataObserver(symbolId);
            }

            var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
            // Subscribes using the specification's AoExpressionId with the default update mode.
            IObserver<ScaleData> scaleDataObserver = _scaleProvider.Subscribe(symbolSpecification.AoExpressionId, default(DataUpdateMode));

            _scaleObserversMap.Add(symbolId, scaleDataObserver);

            // Handlers are attached after the map entry exists, so getSymbolIdByObserver can
            // resolve the sender when an event arrives.
            scaleDataObserver.StateChanged += onScaleDataObserverStateChanged;
            scaleDataObserver.LastChanged += onScaleDataObserverLastChanged;
        }

        /// <summary>
        /// Resubscribes every symbol the supervisor knows so that the current enablement applies;
        /// symbols that are now disabled end up with no observer.
        /// </summary>
        public void OnTradingEnablementChanged()
        {
            foreach (var symbolId in _symbolSupervisor.GetSymbolIds())
            {
                unsubscribeScaleDataObserver(symbolId);
                subscribeScaleDataObserver(symbolId);
            }
        }

        private void unsubscribeScaleDataObserver(SymbolId symbolId)
        {
            IObserver<ScaleData> scaleDataObserver;
            if (_scaleObserversMap.TryGetValue(symbolId, out scaleDataObserver))
            {
                scaleDataObserver.StateChanged -= onScaleDataObserverStateChanged;
                scaleDataObserver.LastChanged -= onScaleDataObserverLastChanged;
                // Handlers are detached before Release so the discarded observer cannot raise
                // FormatParametersChanged afterwards.
                scaleDataObserver.Release();
                _scaleObserversMap.Remove(symbolId);
            }
        }

        private void onScaleDataObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // Only a change to Ok status notifies listeners; every other status is ignored.
            if (e.Data.Status != ObserverStatus.Ok)
                return;

            SymbolId symbolId = getSymbolIdByObserver(sender as IObserver<ScaleData>);
            if (symbolId != null)
            {
                EventsHelper.InvokeEventHandler(FormatParametersChanged, this, new DataEventArgs<SymbolId>(symbolId));
            }
        }

        private void onScaleDataObserverLastChanged(object sender, DataEventArgs<ScaleData> e)
        {
            SymbolId symbolId = getSymbolIdByObserver(sender as IObserver<ScaleData>);
            if (symbolId != null)
            {
                EventsHelper.InvokeEventHandler(FormatParametersChanged, this, new DataEventArgs<SymbolId>(symbolId));
            }
        }

        /// <summary>
        /// Compares each stored observer with the sender by reference in a linear scan. If the
        /// sender is not in the map, it logs and returns null, and the handlers then raise nothing.
        /// </summary>
        private SymbolId getSymbolIdByObserver(IObserver<ScaleData> observer)
        {
            foreach (var symbolIdObserverPair in _scaleObserversMap)
            {
                if (symbolIdObserverPair.Value == observer)
                    return symbolIdObserverPair.Key;
            }
            Log.Error("[OrderSizeAndPositionFormatter.getSymbolIdByObserver] Failed to find symbolId by observer.");
            return null;
        }
        #endregion
    }
}
