/*
 * Holds the order size and iceberg visible size for each symbol. Defaults come from
 * contract/account trading preferences, and a resolved symbol's quantity is adjusted by the
 * order/position utility. Each order size is rounded to a fractional precision taken from a
 * per-symbol scale data subscription. Sizes set by the user are marked non-default. Connection,
 * enablement and account changes reset every symbol to defaults, while preference changes and
 * scale updates rebuild the defaults but reapply user sizes. If creation fails, the size falls
 * back to 1 with an iceberg size of 10.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;

namespace QUAREVIA.Trading.FxQuoteboard.Model
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	internal sealed class OrderSizeManager
	{
		private const decimal DEFAULT_ORDER_SIZE = 1m;

		private const decimal DEFAULT_ICEBERG_VISIBLE_ORDER_SIZE = 10m;

		/// <summary>
		/// Same value as the width literal passed to FormatOrderSizePlain in roundOrderSize.
		/// </summary>
		private const int MAX_ORDER_SIZE_LENGTH = 25;

		private readonly SymbolManager _symbolManager;

		private readonly TradingStateManager _tradingStateManager;

		private readonly ITradingPreferencesProvider _tradingPreferencesProvider;

		private readonly IDictionary<SymbolId, OrderSizeData> _symbolIdToOrderSizeData;

		private readonly IOrderGraphics _orderGraphics;

		private readonly IOrdPosTrkUtility _ordPosTrkUtility;

		private readonly IScaleProvider _scaleProvider;

		/// <summary>
		/// Only resolved symbols get an observer. The observer supplies the rounding precision and,
		/// through its events, triggers default rebuilds.
		/// </summary>
		private readonly Dictionary<SymbolId, IObserver<ScaleData>> _scaleObserversMap;

		public OrderSizeManager(SymbolManager symbolManager, TradingStateManager tradingStateManager, ITradingPreferencesProvider tradingPreferencesProvider, IScaleProvider scaleProvider, IOrderGraphics orderGraphics, IOrdPosTrkUtility ordPosTrkUtility)
		{
			_symbolManager = symbolManager;
			_tradingStateManager = tradingStateManager;
			_tradingPreferencesProvider = tradingPreferencesProvider;
			_scaleProvider = scaleProvider;
			_orderGraphics = orderGraphics;
			_ordPosTrkUtility = ordPosTrkUtility;
			_symbolIdToOrderSizeData = new Dictionary<SymbolId, OrderSizeData>();
			_scaleObserversMap = new Dictionary<SymbolId, IObserver<ScaleData>>();
		}

		/// <summary>
		/// Logs a warning and returns null for a symbol that was never added.
		/// </summary>
		public OrderSizeData GetOrderSizeData(SymbolId symbolId)
		{
			if (!_symbolIdToOrderSizeData.ContainsKey(symbolId))
			{
				Log.Warn("[OrderSizeData.GetOrderSizeData] Getting order size data for unknown symbol, symbolId: {0}.", symbolId);
				return null;
			}
			return _symbolIdToOrderSizeData[symbolId];
		}

		/// <summary>
		/// Does nothing for unknown symbols. Otherwise it rounds only the order size and stores the
		/// result as non-default.
		/// </summary>
		public void SetOrderSize(SymbolId symbolId, decimal orderSize, decimal icebergVisibleOrderSize)
		{
			updateOrderSizeData(symbolId, orderSize, icebergVisibleOrderSize);
		}

		public void ResetOrderSizeToDefault(SymbolId symbolId)
		{
			// Discards any user-set sizes for this symbol.
			removeOrderSizeData(symbolId);
			addOrderSizeData(symbolId);
		}

		public void AddSymbol(SymbolId symbolId)
		{
			// The observer is subscribed first so rounding in addOrderSizeData can look it up.
			// Until scale data arrives the precision is 0, and the later observer events rebuild
			// the entry.
			subscribeScaleDataObserver(symbolId);
			addOrderSizeData(symbolId);
		}

		public void RemoveSymbol(SymbolId symbolId)
		{
			// Reverse order of AddSymbol.
			removeOrderSizeData(symbolId);
			unsubscribeScaleDataObserver(symbolId);
		}

		public void ReplaceSymbol(SymbolId symbolId)
		{
			RemoveSymbol(symbolId);
			AddSymbol(symbolId);
		}

		public void OnTradingConnectionStatusChanged()
		{
			// Every symbol is reset to defaults, so sizes the user entered are lost.
			rebuildOrderSizeDataBySymbolMap();
		}

		public void OnTradingEnablementChanged()
		{
			rebuildOrderSizeDataBySymbolMap();
		}

		public void OnTradingAccountChanged()
		{
			rebuildOrderSizeDataBySymbolMap();
		}

		public void OnTradingPreferencesChanged()
		{
			// Unlike the other change handlers, this keeps the user's custom sizes.
			foreach (SymbolId symbolId in _symbolManager.GetSymbolIds())
			{
				rebuildDefaultOrderSizeData(symbolId);
			}
		}

		private void rebuildDefaultOrderSizeData(SymbolId symbolId)
		{
			// The previous entry is captured before removal. If it was user-set, its sizes are
			// reapplied after the fresh defaults and re-rounded with the current scale precision.
			_symbolIdToOrderSizeData.TryGetValue(symbolId, out var value);
			removeOrderSizeData(symbolId);
			addOrderSizeData(symbolId);
			if (value != null && !value.IsDefault)
			{
				updateOrderSizeData(symbolId, value.OrderSize, value.IcebergVisibleOrderSize);
			}
		}

		private void rebuildOrderSizeDataBySymbolMap()
		{
			// Creates an entry for every symbol id the symbol manager reports, including ids that
			// had no entry before.
			foreach (SymbolId symbolId in _symbolManager.GetSymbolIds())
			{
				removeOrderSizeData(symbolId);
				addOrderSizeData(symbolId);
			}
		}

		private void addOrderSizeData(SymbolId symbolId)
		{
			OrderSizeData value = createOrderSizeData(symbolId);
			_symbolIdToOrderSizeData[symbolId] = value;
		}

		private void removeOrderSizeData(SymbolId symbolId)
		{
			_symbolIdToOrderSizeData.Remove(symbolId);
		}

		private OrderSizeData createOrderSizeData(SymbolId symbolId)
		{
			try
			{
				IContractAccountTradingPreferences tradingPreferences = getTradingPreferences(symbolId);
				decimal defaultOrderQuantity = tradingPreferences.DefaultOrderQuantity;
				SymbolSpecification symbolSpecification = _symbolManager.GetSymbolSpecification(symbolId);
				if (symbolSpecification.ResolutionState == ResolutionState.Resolved)
				{
					// For a resolved symbol, the utility's adjusted quantity for the gateway
					// account replaces the preference default.
					defaultOrderQuantity = _ordPosTrkUtility.GetAdjustedFirstDefaultOrderSize(symbolSpecification.FullSymbol, _tradingStateManager.GetTradingAccountId().GatewayAccountId);
				}
				decimal icebergVisibleOrderSize = tradingPreferences.IcebergVisibleOrderSize;
				// Rejects a zero or negative iceberg size from the preferences.
				ExceptionUtility.Verify(icebergVisibleOrderSize > 0m, "defaultIcebergVisibleOrderSize");
				// Only the order quantity is rounded. The iceberg size is stored as given.
				return new OrderSizeData(roundOrderSize(symbolId, defaultOrderQuantity), icebergVisibleOrderSize, isDefault: true);
			}
			catch (FxQuoteboardException ex)
			{
				Log.Error(ex, "[OrderSizeManager.createOrderSizeData] Call failed for SymbolId: {0}.", symbolId);
				// Only these two exception types fall back to the hard-coded defaults. Any other
				// exception propagates to the caller.
				return createDefaultOrderSizeData();
			}
			catch (OrdPosTrkException ex2)
			{
				Log.Error(ex2, "[OrderSizeManager.createOrderSizeData] Call failed for SymbolId: {0}.", symbolId);
				return createDefaultOrderSizeData();
			}
		}

		private decimal roundOrderSize(SymbolId symbolId, decimal orderSize)
		{
			// Rounds by formatting the size as plain text with the symbol's fractional digit
			// count, then parsing it back. If parsing fails, the unrounded size is returned.
			int fractionalPartLength = getFractionalPartLength(symbolId);
			string text = _orderGraphics.FormatOrderSizePlain(orderSize, 25, fractionalPartLength);
			if (!_orderGraphics.TryParseOrderSize(text, out var result))
			{
				return orderSize;
			}
			return result;
		}

		private int getFractionalPartLength(SymbolId symbolId)
		{
			// Returns 0 decimals when there is no observer, no data received yet, no last value,
			// an unresolved symbol, or no fractional volume support. Otherwise it returns the
			// scale's extra high-precision resolution.
			if (!_scaleObserversMap.TryGetValue(symbolId, out var value) || value.GetState().Status != ObserverStatus.DataReceived)
			{
				return 0;
			}
			SymbolSpecification symbolSpecification = _symbolManager.GetSymbolSpecification(symbolId);
			ScaleData last = value.GetLast();
			if (last == null || symbolSpecification.ResolutionState != ResolutionState.Resolved)
			{
				return 0;
			}
			if (!symbolSpecification.IsFractionalVolumeSupported)
			{
				return 0;
			}
			return last.ExtraResolutionForHighPrecision;
		}

		private IContractAccountTradingPreferences getTradingPreferences(SymbolId symbolId)
		{
			SymbolSpecification symbolSpecification = _symbolManager.GetSymbolSpecification(symbolId);
			string symbol = string.Empty;
			// An unresolved symbol queries preferences with an empty symbol and only the trading
			// account.
			if (symbolSpecification.ResolutionState == ResolutionState.Resolved)
			{
				symbol = symbolSpecification.TradingPreferenceSymbol;
			}
			return ExceptionUtility.EnsureNotNull(_tradingPreferencesProvider.GetContractAccountTradingPreferences(symbol, _tradingStateManager.GetTradingAccountId()), "preferences");
		}

		private void updateOrderSizeData(SymbolId symbolId, decimal newOrderSize, decimal icebergVisibleOrderSize)
		{
			// Updates for symbols without an entry are silently ignored.
			if (_symbolIdToOrderSizeData.ContainsKey(symbolId))
			{
				decimal orderSize = roundOrderSize(symbolId, newOrderSize);
				_symbolIdToOrderSizeData[symbolId] = new OrderSizeData(orderSize, icebergVisibleOrderSize, isDefault: false);
			}
		}

		private void subscribeScaleDataObserver(SymbolId symbolId)
		{
			SymbolSpecification symbolSpecification = _symbolManager.GetSymbolSpecification(symbolId);
			if (symbolSpecification.ResolutionState == ResolutionState.Resolved)
			{
				// A duplicate subscription is logged and the old observer is released, so the Add
				// below does not throw on an existing key.
				if (_scaleObserversMap.ContainsKey(symbolId))
				{
					Log.Error("[OrderSizeManager.subscribeScaleDataObserver] Added symbol {0} ({1}) for which scale data observer already exists.", symbolId, symbolSpecification.LaunchSymbol);
					unsubscribeScaleDataObserver(symbolId);
				}
				IObserver<ScaleData> observer = _scaleProvider.Subscribe(symbolSpecification.LaunchSymbol);
				_scaleObserversMap.Add(symbolId, observer);
				// Handlers are attached after the observer is in the map, so getSymbolIdByObserver
				// can resolve the sender.
				observer.StateChanged += onScaleDataObserverStateChanged;
				observer.LastChanged += onScaleDataObserverLastChanged;
			}
		}

		private void unsubscribeScaleDataObserver(SymbolId symbolId)
		{
			if (_scaleObserversMap.TryGetValue(symbolId, out var value))
			{
				// Handlers are detached before Release so a released observer cannot trigger
				// rebuilds.
				value.StateChanged -= onScaleDataObserverStateChanged;
				value.LastChanged -= onScaleDataObserverLastChanged;
				value.Release();
				_scaleObserversMap.Remove(symbolId);
			}
		}

		private void onScaleDataObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
		{
			// Only a transition into DataReceived rebuilds the entry. Other status changes are
			// ignored.
			if (e.Data.Status == ObserverStatus.DataReceived)
			{
				SymbolId symbolIdByObserver = getSymbolIdByObserver(sender as IObserver<ScaleData>);
				if (symbolIdByObserver != null)
				{
					rebuildDefaultOrderSizeData(symbolIdByObserver);
				}
			}
		}

		private void onScaleDataObserverLastChanged(object sender, DataEventArgs<ScaleData> e)
		{
			SymbolId symbolIdByObserver = getSymbolIdByObserver(sender as IObserver<ScaleData>);
			if (symbolIdByObserver != null)
			{
				rebuildDefaultOrderSizeData(symbolIdByObserver);
			}
		}

		private SymbolId getSymbolIdByObserver(IObserver<ScaleData> observer)
		{
			// Linear search by reference. If no match is found it logs and returns null, and both
			// handlers then skip the rebuild.
			foreach (KeyValuePair<SymbolId, IObserver<ScaleData>> item in _scaleObserversMap)
			{
				if (item.Value == observer)
				{
					return item.Key;
				}
			}
			Log.Error("[OrderSizeManager.getSymbolIdByObserver] Failed to find symbolId by observer.");
			return null;
		}

		private static OrderSizeData createDefaultOrderSizeData()
		{
			// Fallback when preferences or the order/position utility fail: size 1, iceberg 10,
			// marked default.
			return new OrderSizeData(1m, 10m, isDefault: true);
		}
	}
}
