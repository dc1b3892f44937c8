/*
 * Keeps a current order size for the Bid and Ask side of each added symbol, keyed by a symbol/side
 * pair and flagged as either a default or a user-set value. Defaults come from the trading
 * preferences for the symbol's preference symbol and the selected account; once the symbol is
 * resolved, the adjusted value from the order-position utility replaces them, and the formatter
 * rounds the result. Instances come only from Create, which subscribes to preference and format
 * changes. Those events refresh default entries or re-round stored ones and raise
 * OrderSizeChanged. Serialize and Deserialize save and restore the map behind a version byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderSizeManager
{
	/*
	 * OrderSizeManager: memory-structure and stores order size for bid/ask.
	 */
	public class OrderSizeManager : IOrderSizeManager
	{
		/// <summary>
		/// Written first by Serialize; Deserialize accepts only version 0, so a format change needs
		/// a new value and a matching read branch.
		/// </summary>
		private const byte SERIALIZATION_VERSION = 0;
		private const int DEFAULT_ORDER_SIZE = 0;

		/// <summary>
		/// The IsDefault flag in each value decides whether preference changes, symbol replacement
		/// and format changes may overwrite the stored size with a freshly computed default.
		/// </summary>
		private readonly Dictionary<TypedPair<SymbolId, TradingEntityType>, OrderSizeData> _orderSizeMap;

		/// <summary>
		/// Not readonly because Dispose clears it after unsubscribing, which also makes a second
		/// Dispose skip that unsubscribe.
		/// </summary>
		private ITradingPreferencesProvider _tradingPreferencesProvider;
		private readonly ISymbolSupervisor _symbolSupervisor;
		private readonly IOrderSizeAndPositionFormatter _orderSizeAndPositionFormatter;
		private readonly IOrdPosTrkUtility _ordPosTrkUtility;
		/// <summary>
		/// Selects both the preferences and the gateway account used for defaults; the default
		/// getters return 0 while it is null.
		/// </summary>
		private AccountId _accountId = AccountData.Empty.AccountId;

		private OrderSizeManager(ITradingPreferencesProvider tradingPreferencesProvider,
								 ISymbolSupervisor symbolSupervisor,
								 IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter,
								 IOrdPosTrkUtility ordPosTrkUtility)
		{
			_tradingPreferencesProvider = tradingPreferencesProvider.EnsureArgumentNotNull("tradingPreferencesProvider");
			_symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull("symbolSupervisor");
			_orderSizeAndPositionFormatter = orderSizeAndPositionFormatter.EnsureArgumentNotNull("orderSizeAndPositionFormatter");
			_ordPosTrkUtility = ordPosTrkUtility.EnsureArgumentNotNull("ordPosTrkUtility");

			_orderSizeMap = new Dictionary<TypedPair<SymbolId, TradingEntityType>, OrderSizeData>();
		}

		public static OrderSizeManager Create(ITradingPreferencesProvider tradingPreferencesProvider,
												ISymbolSupervisor symbolSupervisor,
												IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter,
												IOrdPosTrkUtility ordPosTrkUtility)
		{
			var result = new OrderSizeManager(
				tradingPreferencesProvider,
				symbolSupervisor,
				orderSizeAndPositionFormatter,
				ordPosTrkUtility);

			// The subscriptions are made here rather than in the constructor, and Dispose removes
			// both handlers.
			tradingPreferencesProvider.TradingPreferencesChanged += result.onTradingPreferencesProviderTradingPreferencesChanged;
			orderSizeAndPositionFormatter.FormatParametersChanged += result.onFormatParametersChanged;

			return result;
		}

		/*
		 * IOrderSizeManager IMPLEMENTATION
		 */

		public event DataEventHandler<TypedPair<SymbolId, TradingEntityType>> OrderSizeChanged;

		/// <summary>
		/// When the flag is set, it returns the next step from the preference custom quantities
		/// instead of the stored size; the stored size itself is not changed.
		/// </summary>
		public decimal GetOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType, bool toGetNextCustomOrderSize = false)
		{

			checkOrderSizeParameters(symbolId, tradingEntityType);

			if (!toGetNextCustomOrderSize)
			{
				return getOrderSize(symbolId, tradingEntityType);
			}
			else
			{
				return getNextCustomOrderSize(symbolId, tradingEntityType);
			}
		}

		public decimal GetDefaultOrderSize(SymbolId symbolId)
		{
			symbolId.VerifyArgumentNotNull("symbolId");
			return getDefaultOrderSize(symbolId);
		}

		public decimal GetSecondaryDefaultOrderSize(SymbolId symbolId)
		{
			symbolId.VerifyArgumentNotNull("symbolId");
			return getSecondDefaultOrderSize(symbolId);
		}

		/// <summary>
		/// If the text does not parse, the stored size becomes the base, so the symbol must already
		/// be added; the formatter applies the step and produces the text.
		/// </summary>
		public string IncrementAndFormatOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType, string currentOrderSizeText, int increaseDistance)
		{
			if (!_orderSizeAndPositionFormatter.TryParseOrderSize(symbolId, currentOrderSizeText, out var currentValue))
			{
				currentValue = GetOrderSize(symbolId, tradingEntityType);
			}
			return _orderSizeAndPositionFormatter.IncrementAndFormatOrderSize(symbolId, currentValue, increaseDistance);
		}


		/// <summary>
		/// A parse failure returns false and leaves the entry and listeners untouched.
		/// </summary>
		public bool SetOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType, string orderSizeText)
		{
			if (_orderSizeAndPositionFormatter.TryParseOrderSize(symbolId, orderSizeText, out var value))
			{
				SetOrderSize(symbolId, tradingEntityType, value);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stores the value as user-set, so later preference updates leave it alone until
		/// ResetOrderSize or UpdateDefaultOrderSize.
		/// </summary>
		public void SetOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType, decimal newOrderSize)
		{
			Log.Info("[OrderSizeManager.SetOrderSize] Start. SymbolId: {0}, TradingEntityType: {1}, newOrderSize: {2}.", symbolId, tradingEntityType, newOrderSize);

			setOrderSize(symbolId, tradingEntityType, newOrderSize, false);

			Log.Info("[OrderSizeManager.SetOrderSize] Finished.");
		}

		public void ResetOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType)
		{
			Log.Info("[OrderSizeManager.ResetOrderSize] Started. SymbolId: {0}, TradingEntityType: {1}.", symbolId, tradingEntityType);

			// Writes the current default with the default flag set, so the entry follows later
			// preference updates again; OrderSizeChanged is raised even if the size is unchanged.
			setOrderSize(symbolId, tradingEntityType, getDefaultOrderSize(symbolId), true);
			Log.Info("[OrderSizeManager.ResetOrderSize] Finished.");
		}

		public void UpdateDefaultOrderSize()
		{
			// Forces every entry, user-set ones included, back to its default.
			updateFromPreferences(true);
		}


		public void AddSymbol(SymbolId symbolId)
		{
			symbolId.VerifyArgumentNotNull("symbolId");
			var defaultOrderSize = getDefaultOrderSize(symbolId);
			// Dictionary.Add fails if the symbol was already added; both sides start from the same
			// default and no OrderSizeChanged is raised.
			_orderSizeMap.Add(new TypedPair<SymbolId, TradingEntityType>(symbolId, TradingEntityType.Bid), new OrderSizeData(defaultOrderSize, true));
			_orderSizeMap.Add(new TypedPair<SymbolId, TradingEntityType>(symbolId, TradingEntityType.Ask), new OrderSizeData(defaultOrderSize, true));
		}

		public void RemoveSymbol(SymbolId symbolId)
		{
			symbolId.VerifyArgumentNotNull("symbolId");
			// Removing a pair that is not present is a no-op.
			_orderSizeMap.Remove(new TypedPair<SymbolId, TradingEntityType>(symbolId, TradingEntityType.Bid));
			_orderSizeMap.Remove(new TypedPair<SymbolId, TradingEntityType>(symbolId, TradingEntityType.Ask));
		}

		public void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered)
		{
			symbolId.VerifyArgumentNotNull("symbolId");

			var bidPair = new TypedPair<SymbolId, TradingEntityType>(symbolId, TradingEntityType.Bid);
			var askPair = new TypedPair<SymbolId, TradingEntityType>(symbolId, TradingEntityType.Ask);
			var defaultOrderSize = getDefaultOrderSize(symbolId);

			// The non-short-circuit | evaluates both operands, so the indexer runs first and fails
			// for a symbol that was never added. A side keeps its value only when it is user-set
			// and isNewSymbolEntered is false. No event is raised here.
			if (_orderSizeMap[bidPair].IsDefault | isNewSymbolEntered)
			{
				_orderSizeMap[bidPair] = new OrderSizeData(defaultOrderSize, true);
			}

			if (_orderSizeMap[askPair].IsDefault | isNewSymbolEntered)
			{
				_orderSizeMap[askPair] = new OrderSizeData(defaultOrderSize, true);
			}
		}

		public void SetAccount(AccountId accountId)
		{
			// Defaults for the new account are not recomputed here; stored sizes change only on
			// the next preference update, reset or format change.
			_accountId = accountId.EnsureArgumentNotNull("accountId");

			// Since we don't save order sizes per account, 
			// there is no need to update and/or store anything,
			// just remember the selected account.
		}

		public void Serialize(IBitWriter archive)
		{
			Log.Debug("[OrderSizeManager.Serialize] Started. Version {0}.", SERIALIZATION_VERSION);

			archive.VerifyArgumentNotNull("archive");
			// Layout: version byte, entry count, then for each entry the symbol id, the side as
			// Int32 and the OrderSizeData.
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);

			Log.Debug("[OrderSizeManager.Serialize] Finished.");
		}

		public void Deserialize(IBitReader archive)
		{
			Log.Info("[OrderSizeManager.Deserialize] Started.");

			var version = archive.ReadByte();
			// Any other version goes to the Verify failure.
			if (version == 0)
			{
				deserializeVersion0(archive);
			}
			else
			{
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
			}

			// Default entries are recomputed after loading because the stored defaults may not
			// match the current preferences or account.
			updateFromPreferences(false);

			Log.Info("[OrderSizeManager.Deserialize] Finished. Version {0}.", version);
		}

		public void Dispose()
		{
			if (_tradingPreferencesProvider != null)
			{
				_tradingPreferencesProvider.TradingPreferencesChanged -= onTradingPreferencesProviderTradingPreferencesChanged;
				_tradingPreferencesProvider = null;
			}

			_orderSizeAndPositionFormatter.FormatParametersChanged -= onFormatParametersChanged;
		}

		/*
		 * OrderSizeManager IMPLEMENTATION
		 */
		private static void checkOrderSizeParameters(SymbolId symbolId, TradingEntityType tradingEntityType)
		{
			symbolId.VerifyArgumentNotNull("symbolId");
			// Only Bid and Ask have entries, so any other side is rejected before the map is
			// touched.
			QUAREVIAUtils.Verify(tradingEntityType == TradingEntityType.Bid || tradingEntityType == TradingEntityType.Ask, "Not supported trading entity type for setting order: {0}", tradingEntityType);
		}

		private IContractAccountTradingPreferences getTradingPreferenceBySymbolId(SymbolId symbolId)
		{
			var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
			// Preferences are looked up by the specification's PreferenceSymbol and the current
			// account, not by the symbol id itself.
			return _tradingPreferencesProvider.GetContractAccountTradingPreferences(symbolSpecification.PreferenceSymbol, _accountId);
		}

		private decimal getOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType)
		{
			// Parameters verified in calling method
			var key = new TypedPair<SymbolId, TradingEntityType>(symbolId, tradingEntityType);
			// Fails for a symbol that was never added with AddSymbol or set through setOrderSize.
			QUAREVIAUtils.Verify(_orderSizeMap.ContainsKey(key), "Order size for specified symbol isn't defined. Symbol: {0} Type: {1}", symbolId, tradingEntityType);

			return _orderSizeMap[key].OrderSize;
		}

		/// <summary>
		/// With custom sizes [1, 5, 10], a current size of 5 gives 10, and a current size of 10
		/// wraps around to 1. No custom sizes gives 0.
		/// </summary>
		private decimal getNextCustomOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType)
		{
			if (_accountId == null)
			{
				return 0;
			}

			try
			{
				var currentSize = getOrderSize(symbolId, tradingEntityType);
				var customOrderSizes = getCustomOrderQuantities(symbolId);

				if (customOrderSizes.Count == 0)
				{
					return 0;
				}

				// The list is distinct and ascending, so the first value above the current size is
				// the next step up.
				foreach (var customOrderQuantity in customOrderSizes)
				{
					if (customOrderQuantity > currentSize)
					{
						return customOrderQuantity;
					}
				}
				return customOrderSizes[0];
			}
			catch (OrdPosTrkException ex)
			{
				Log.Error(ex, "[OrderSizeManager.getNextCustomOrderSize] Cannot get next order size for symbolId: {0}, tradingEntityType: {1}.", symbolId, tradingEntityType);
				return 0;
			}
		}

		private void setOrderSize(SymbolId symbolId, TradingEntityType tradingEntityType, decimal size, bool isDefault)
		{
			checkOrderSizeParameters(symbolId, tradingEntityType);
			var key = new TypedPair<SymbolId, TradingEntityType>(symbolId, tradingEntityType);

			// When the formatter has no rounding data, the size is kept unchanged and no warning
			// is logged; otherwise the rounded value is stored even if it differs.
			var roundedSize = roundOrderSize(symbolId, size);
			if (roundedSize != size)
			{
				Log.Warn("[OrderSizeManager.setOrderSize] Order size is not multiple of minimum order size or this data is not available. SymbolId: {0}, tradingEntityType {1}, size: {2}.", symbolId, tradingEntityType, size);
			}

			// Indexer assignment adds a missing pair, so setting a size works even for a symbol
			// never added; the event fires even when the value is unchanged.
			_orderSizeMap[key] = new OrderSizeData(roundedSize, isDefault);
			OrderSizeChanged.SafeInvoke(this, new DataEventArgs<TypedPair<SymbolId, TradingEntityType>>(key));
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
			// The count is written before the entries so deserializeVersion0 knows how many
			// records to read.
			archive.WriteInt32(_orderSizeMap.Keys.Count);
			foreach (var entry in _orderSizeMap)
			{
				entry.Key.First.Serialize(archive); // Symbol Id
				archive.WriteInt32((int)entry.Key.Second); // Trading Entity Type
				entry.Value.Serialize(archive); // Value
			}
		}

		private void deserializeVersion0(IBitReader archive)
		{
			var count = archive.ReadInt32();
			for (var i = 0; i < count; i++)
			{
				// Loaded entries overwrite matching keys but do not clear the map, so pairs
				// already present and absent from the archive survive.
				var symbolId = new SymbolId(archive);
				var tradingEntityType = (TradingEntityType)archive.ReadInt32();
				var key = new TypedPair<SymbolId, TradingEntityType>(symbolId, tradingEntityType);

				var value = new OrderSizeData(archive);

				// Verify | Reasons: 1) Storing minor order size into cfg is possible; 2) Minor order sice for the next symbol is unavailable yet.
				var rounded = roundOrderSize(symbolId, value.OrderSize);

				// The stored IsDefault flag is kept, so user-set sizes stay protected from the
				// updateFromPreferences call that follows.
				_orderSizeMap[key] = new OrderSizeData(rounded, value.IsDefault);
			}
		}

		/// <summary>
		/// Starts from the preference DefaultOrderQuantity, switches to the adjusted gateway value
		/// once the symbol resolves, then rounds. An OrdPosTrkException yields 0.
		/// </summary>
		private decimal getDefaultOrderSize(SymbolId symbolId)
		{
			if (_accountId == null)
			{
				return 0;
			}

			try
			{
				var defaultValue = getTradingPreferenceBySymbolId(symbolId).DefaultOrderQuantity;

				var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
				if (symbolSpecification.ResolveState == ResolveState.Resolved)
				{
					defaultValue = _ordPosTrkUtility.GetAdjustedFirstDefaultOrderSize(symbolSpecification.FullSymbol, _accountId.GatewayAccountId);
				}

				return roundOrderSize(symbolId, defaultValue);
			}
			catch (OrdPosTrkException ex)
			{
				Log.Error(ex, "[OrderSizeManager.getDefaultOrderSize] Cannot get default order size for symbolId: {0}.", symbolId);
				return 0;
			}
		}

		/// <summary>
		/// Same source order as the first default, but the result is returned without rounding.
		/// </summary>
		private decimal getSecondDefaultOrderSize(SymbolId symbolId)
		{
			if (_accountId == null)
			{
				return 0;
			}

			try
			{
				var defaultValue = getTradingPreferenceBySymbolId(symbolId).SecondDefaultOrderQuantity;

				var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
				if (symbolSpecification.ResolveState == ResolveState.Resolved)
				{
					defaultValue = _ordPosTrkUtility.GetAdjustedSecondDefaultOrderSize(symbolSpecification.FullSymbol, _accountId.GatewayAccountId);
				}
				return defaultValue;
			}
			catch (OrdPosTrkException ex)
			{
				Log.Error(ex, "[OrderSizeManager.get SecondDefaultOrderSize] Cannot get second default order size for symbolId: {0}.", symbolId);
				return 0;
			}
		}

		private decimal roundOrderSize(SymbolId symbolId, decimal orderSize)
		{
			var roundedQty = _orderSizeAndPositionFormatter.RoundOrderSize(symbolId, orderSize);
			// A null from the formatter means rounding was not possible, so the original size is
			// returned.
			return roundedQty ?? orderSize;
		}

		private IList<decimal> getCustomOrderQuantities(SymbolId symbolId)
		{
			try
			{
				// Duplicates are removed before sorting and rounding, so [10, 5, 5, 1] becomes [1,
				// 5, 10] before each value is rounded.
				var customOrderSizes = new List<decimal>(getTradingPreferenceBySymbolId(symbolId).CustomOrderQuantities.Distinct());
				customOrderSizes.Sort((x, y) => x.CompareTo(y));

				return customOrderSizes.Select(x => roundOrderSize(symbolId, x)).ToList();
			}
			catch (OrdPosTrkException ex)
			{
				Log.Error(ex, "[OrderSizeManager.getCustomOrderQuantities] Cannot get custom order quantity for symbolId: {0}.", symbolId);
				// The single 0 makes getNextCustomOrderSize return 0, either because 0 exceeds the
				// current size or as the wrap-around first element.
				return new List<decimal> { 0 };
			}
		}

		/*
		 * EVENT HANDLERS
		 */
		private void onTradingPreferencesProviderTradingPreferencesChanged(object sender, EventArgs e)
		{
			// A preference change refreshes only entries flagged as default.
			updateFromPreferences(false);
		}


		private void updateFromPreferences(bool toResetWithDefaultValues)
		{
			Log.Info("[OrderSizeManager.updateFromPreferences] toResetWithDefaultValues is {0}", toResetWithDefaultValues);

			// The keys are copied because the loop reassigns map entries, and that would
			// invalidate an enumerator over the live key collection.
			var orderSizeKeys = new List<TypedPair<SymbolId, TradingEntityType>>(_orderSizeMap.Keys);
			foreach (var key in orderSizeKeys)
			{
				var orderSizeData = _orderSizeMap[key];

				if (orderSizeData.IsDefault | toResetWithDefaultValues)
				{
					var defaultOrderSize = getDefaultOrderSize(key.First);
					// Skipping equal sizes avoids needless events. In forced mode, a user-set
					// entry that already equals the default keeps its user-set flag.
					if (defaultOrderSize == orderSizeData.OrderSize)
					{
						continue;
					}

					_orderSizeMap[key] = new OrderSizeData(defaultOrderSize, true);
					OrderSizeChanged.SafeInvoke(this, new DataEventArgs<TypedPair<SymbolId, TradingEntityType>>(key));
				}
			}
		}

		private void onFormatParametersChanged(object sender, DataEventArgs<SymbolId> e)
		{
			// A format change for one symbol re-evaluates both its sides.
			updateOrderSizeOnFormatChange(e.Data, TradingEntityType.Bid);
			updateOrderSizeOnFormatChange(e.Data, TradingEntityType.Ask);
		}

		private void updateOrderSizeOnFormatChange(SymbolId symbolId, TradingEntityType tradingEntityType)
		{
			var key = new TypedPair<SymbolId, TradingEntityType>(symbolId, tradingEntityType);

			// Symbols without an entry are ignored. For known ones, default entries take a freshly
			// computed default, user-set ones are re-rounded, and the event fires whether or not
			// the size changed.
			if (_orderSizeMap.TryGetValue(key, out var orderSizeData))
			{
				// recalculate default order size, it may depend changed format settings
				var size = orderSizeData.IsDefault ? GetDefaultOrderSize(symbolId) : roundOrderSize(symbolId, orderSizeData.OrderSize);

				_orderSizeMap[key] = new OrderSizeData(size, orderSizeData.IsDefault);
				OrderSizeChanged.SafeInvoke(this, new DataEventArgs<TypedPair<SymbolId, TradingEntityType>>(key));
			}
		}
	}
}
