/*
 * Keeps one suppression-distance output per symbol, created on first request and cached in a
 * dictionary, and keeps each output's price subscriptions in step with trading state. An output
 * subscribes to its symbol's bid and ask price calculators only while the symbol is enabled and
 * the trading gate in isEnabled holds. Changes to enablements, account, preferences, DOM depth,
 * compression mode and custom prices are routed to the cached outputs. Range changes reported by
 * outputs, or boundary shifts detected around a subscribe, all surface through the single
 * SuppressionDistanceChanged event. Dispose detaches from both provider events and removes every
 * cached symbol.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderTypeSuppressionDistance
{
	/// <summary>
	/// The class to manage all symbols' order type suppression distances.
	/// </summary>
	internal sealed class OrderTypeSuppressionDistanceManager : IOrderTypeSuppressionDistanceManager, IDisposable
	{
		private readonly IOrdPosTrkUtility _ordPosTrkUtility;
		/// <summary>
		/// Gets order type suppression distance by symbol id.
		/// </summary>
		private readonly Dictionary<SymbolId, OrderTypeSuppressionDistanceOutput>
			_symbolIdToSuppressionDistanceOutputMap = new Dictionary<SymbolId, OrderTypeSuppressionDistanceOutput>();

		private readonly ISymbolSupervisor _symbolSupervisor;

		private readonly ITradingPreferencesProvider _tradingPreferencesProvider;

		private readonly ITradingEnablementsHolder _tradingEnablementsHolder;

		/// <summary>
		/// A class to manage calculating of contract prices.
		/// </summary>
		private readonly IPriceCalculatorManager _priceCalculatorManager;

		private readonly IPriceFormatter _priceFormatter;

		private readonly IDomDepthManager _domDepthManager;

		/// <summary>
		/// Initializes a new instance of the <see cref="OrderTypeSuppressionDistanceManager"/>.
		/// </summary>
		public OrderTypeSuppressionDistanceManager(IOrdPosTrkUtility ordPosTrkUtility, ISymbolSupervisor symbolSupervisor, ITradingPreferencesProvider tradingPreferencesProvider, ITradingEnablementsHolder tradingEnablementsHolder, IDomDepthManager domDepthManager, IPriceCalculatorManager priceCalculatorManager, IPriceFormatter priceFormatter)
		{
			_ordPosTrkUtility = ExceptionUtils.EnsureArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
			_symbolSupervisor = ExceptionUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
			_tradingPreferencesProvider = ExceptionUtils.EnsureArgumentNotNull(tradingPreferencesProvider, "preferences");
			_tradingEnablementsHolder = ExceptionUtils.EnsureArgumentNotNull(tradingEnablementsHolder, "tradingEnablementsHolder");
			_domDepthManager = ExceptionUtils.EnsureArgumentNotNull(domDepthManager, "domDepthManager");
			_priceCalculatorManager = ExceptionUtils.EnsureArgumentNotNull(priceCalculatorManager, "priceCalculatorManager");
			_priceFormatter = ExceptionUtils.EnsureArgumentNotNull(priceFormatter, "priceFormatter");

			// These handlers stay attached until Dispose, so Dispose must be called to detach them
			// from the providers.
			_tradingPreferencesProvider.TradingPreferencesChanged += onTradingPreferencesChanged;
			_priceCalculatorManager.CustomPriceChanged += onCustomPriceChanged;
		}

		/// <summary>
		/// An event is raised if any symbol's order type suppression distance is changed.
		/// </summary>
		public event EventHandler<EventArgs> SuppressionDistanceChanged;

		public void Dispose()
		{
			_tradingPreferencesProvider.TradingPreferencesChanged -= onTradingPreferencesChanged;
			_priceCalculatorManager.CustomPriceChanged -= onCustomPriceChanged;

			// The keys are copied first because RemoveSymbol deletes from the dictionary, and
			// removing entries while enumerating Keys directly throws InvalidOperationException.
			var symbolIds = new List<SymbolId>(_symbolIdToSuppressionDistanceOutputMap.Keys);
			foreach (var symbolId in symbolIds)
				RemoveSymbol(symbolId);
		}

		/// <summary>
		/// Returns an object with order type suppression distance data.
		/// </summary>
		public IOrderTypeSuppressionDistanceOutput GetOrderTypeSuppressionDistanceOutput(SymbolId symbolId)
		{
			ExceptionUtils.VerifyArgumentNotNull(symbolId, "symbolId");

			OrderTypeSuppressionDistanceOutput output;
			// A cached output is returned as it is, without being resubscribed.
			if (_symbolIdToSuppressionDistanceOutputMap.TryGetValue(symbolId, out output))
				return output;

			// On first request the output is created with the current DOM depth, registered, and
			// subscribed if the gate holds. The changed event is not raised here because
			// subscribeSymbol's result is discarded.
			var domDepth = _domDepthManager.GetDomDepth(symbolId);
			output = getOrderTypeSuppressionDistanceOutput(symbolId, domDepth);
			subscribeSymbol(symbolId, output);
			return output;
		}

		public void ReplaceSymbol(SymbolId symbolId)
		{
			ExceptionUtils.VerifyArgumentNotNull(symbolId, "symbolId");

			var domDepth = _domDepthManager.GetDomDepth(symbolId);
			// A cached output is reused and domDepth only matters for a new symbol, so an unknown
			// symbol gets created and registered here. The output is never null, so
			// resubscribeSymbol always runs.
			var suppressionDistanceOutput = getOrderTypeSuppressionDistanceOutput(symbolId, domDepth);
			if (resubscribeSymbol(symbolId, suppressionDistanceOutput))
				raiseSuppressionDistanceChanged();
		}

		public void RemoveSymbol(SymbolId symbolId)
		{
			ExceptionUtils.VerifyArgumentNotNull(symbolId, "symbolId");

			OrderTypeSuppressionDistanceOutput output;
			if (_symbolIdToSuppressionDistanceOutputMap.TryGetValue(symbolId, out output))
			{
				// The range handler is detached before the output is unsubscribed and dropped.
				// Unknown symbols are ignored.
				output.SuppressionRangeChanged -= onSuppressionRangeChanged;
				output.Unsubscribe();
				_symbolIdToSuppressionDistanceOutputMap.Remove(symbolId);
			}
		}

		/// <summary>
		/// Is called by a parent service if an account is changed.
		/// </summary>
		public void OnAccountChanged()
		{
			// With the new account, every cached output is unsubscribed and subscribed again, and
			// the event is raised at most once if any boundary moved.
			resubscribeSymbols();
		}

		/// <summary>
		/// Is called by a parent service if symbol's dom depth is changed.
		/// </summary>
		public void ProcessDomDepthChange(SymbolId symbolId)
		{
			ExceptionUtils.VerifyArgumentNotNull(symbolId, "symbolId");

			OrderTypeSuppressionDistanceOutput output;
			if (_symbolIdToSuppressionDistanceOutputMap.TryGetValue(symbolId, out output))
			{
				// Only cached symbols are updated; an uncached symbol reads its depth when it is
				// first created.
				var domDepth = _domDepthManager.GetDomDepth(symbolId);
				output.SetDomDepth(domDepth);
			}
		}

		/// <summary>
		/// Is called by a parent service if symbol's dom compression mode is changed.
		/// </summary>
		public void ProcessDomCompressionModeChange(SymbolId symbolId)
		{
			ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

			OrderTypeSuppressionDistanceOutput output;
			// The event fires only when a cached output reports that the compression change
			// altered it.
			if (_symbolIdToSuppressionDistanceOutputMap.TryGetValue(symbolId, out output) && output.OnDomCompressionModeChange())
				raiseSuppressionDistanceChanged();
		}

		/// <summary>
		/// Enablement, connection and trading-column notifications all re-evaluate the same gate
		/// through updateSubscription.
		/// </summary>
		public void OnTradingEnablementChanged()
		{
			updateSubscription();
		}

		public void OnTradingConnectionStatusChanged()
		{
			updateSubscription();
		}

		public void OnHasTradingColumnsChanged()
		{
			updateSubscription();
		}

		public bool ProcessCustomPriceEditing(PriceType priceType, SymbolId symbolId, string priceAsString)
		{
			ExceptionUtils.VerifyArgumentNotNull(symbolId, "symbolId");
			ExceptionUtils.VerifyArgumentNotNullOrEmpty(priceAsString, "priceAsString");

			// A null result means the text could not be parsed as a price; the edit is then
			// rejected and logged.
			var priceValue = _priceFormatter.GetPriceAsDecimalFromPlain(symbolId, priceAsString);
			if (priceValue == null)
			{
				Log.Warn("[OrderTypeSuppressionDistanceManager.ProcessCustomPriceEditing] can't get price from string representation.");
				return false;
			}

			// This also returns false when the symbol has no cached output.
			return setCustomPriceToOutput(symbolId, priceType, priceValue.Value);
		}

		private void onSuppressionRangeChanged(object sender, EventArgs e)
		{
			raiseSuppressionDistanceChanged();
		}

		private bool resubscribeSymbol(SymbolId symbolId, OrderTypeSuppressionDistanceOutput output)
		{
			if (output == null)
				return false;

			// The output is unsubscribed first and then subscribed only if the gate holds, so a
			// closed gate leaves it unsubscribed.
			output.Unsubscribe();
			return subscribeSymbol(symbolId, output);
		}

		private void raiseSuppressionDistanceChanged()
		{
			EventsHelper.SafeInvoke(SuppressionDistanceChanged, this, EventArgs.Empty);
		}

		private bool subscribeSymbol(SymbolId symbolId, OrderTypeSuppressionDistanceOutput output)
		{
			// The two boundaries are snapshotted before subscribing, and the result is true if
			// either side moved. For example, if the buy-side range is 5 before and 7 after, the
			// result is true; if nothing is subscribed, both comparisons see the same values.
			var leftBoundary = output.StopsSuppressedByLimitsRangeOnBuySide;
			var rightBoundary = output.StopsSuppressedByLimitsRangeOnSellSide;

			if (_tradingEnablementsHolder.IsSymbolEnabled(symbolId) && isEnabled())
			{
				var bidHolder = _priceCalculatorManager.GetContractPriceCalculator(symbolId, PriceType.Bid);
				var askHolder = _priceCalculatorManager.GetContractPriceCalculator(symbolId, PriceType.Ask);
				output.Subscribe(bidHolder, askHolder, _tradingEnablementsHolder.AccountId);
			}

			return rightBoundary != output.StopsSuppressedByLimitsRangeOnSellSide || leftBoundary != output.StopsSuppressedByLimitsRangeOnBuySide;
		}

		private OrderTypeSuppressionDistanceOutput getOrderTypeSuppressionDistanceOutput(SymbolId symbolId, int domDepth)
		{
			OrderTypeSuppressionDistanceOutput output;
			if (!_symbolIdToSuppressionDistanceOutputMap.TryGetValue(symbolId, out output))
			{
				// The range handler is attached only when the output is created, so each output
				// carries a single handler.
				output = new OrderTypeSuppressionDistanceOutput(_ordPosTrkUtility, _symbolSupervisor, symbolId, domDepth);
				_symbolIdToSuppressionDistanceOutputMap.Add(symbolId, output);
				output.SuppressionRangeChanged += onSuppressionRangeChanged;
			}

			return output;
		}

		private void updateSubscription()
		{
			// With the gate open, every cached output is subscribed and the result reports
			// boundary movement. With the gate closed, each output is unsubscribed, and the
			// boolean result of Unsubscribe feeds the changed flag instead.
			MethodUtil.Func<SymbolId, bool> processFunction = isEnabled()
				? (symbolId => subscribeSymbol(symbolId, _symbolIdToSuppressionDistanceOutputMap[symbolId])) 
				: (symbolId => _symbolIdToSuppressionDistanceOutputMap[symbolId].Unsubscribe());
			processOutputs(processFunction);
		}

		private void onTradingPreferencesChanged(object sender, EventArgs e)
		{
			// Preference changes are ignored while the gate is closed.
			if (!isEnabled())
				return;

			processOutputs(symbolId => _symbolIdToSuppressionDistanceOutputMap[symbolId].OnTradingPreferencesChanged());
		}

		private void resubscribeSymbols()
		{
			processOutputs(symbolId => resubscribeSymbol(symbolId, _symbolIdToSuppressionDistanceOutputMap[symbolId]));
		}

		private void processOutputs(MethodUtil.Func<SymbolId, bool> processFunction, bool toRaiseEventIfDistanceChanged = true)
		{
			var isSuppressionDistancesChanged = false;
			// Keys are enumerated directly, so processFunction must not add or remove dictionary
			// entries. A true result from any symbol sets the flag.
			foreach (var symbolId in _symbolIdToSuppressionDistanceOutputMap.Keys)
				isSuppressionDistancesChanged |= processFunction(symbolId);
			
			// The event is raised at most once per pass. toRaiseEventIfDistanceChanged defaults to
			// true and no caller here passes false.
			if (isSuppressionDistancesChanged && toRaiseEventIfDistanceChanged)
				raiseSuppressionDistanceChanged();
		}

		private bool isEnabled()
		{
			// All four conditions must hold: trading enabled, a valid account id, an established
			// connection and present trading columns.
			return _tradingEnablementsHolder.IsTradingEnabled &&
				_tradingEnablementsHolder.AccountId.IsValid() &&
				_tradingEnablementsHolder.IsConnectionEstablished &&
				_tradingEnablementsHolder.HasTradingColumns;
		}

		private bool setCustomPriceToOutput(SymbolId symbolId, PriceType priceType, double price)
		{
			OrderTypeSuppressionDistanceOutput output;
			// Short-circuits to false when the symbol has no cached output; otherwise the output's
			// own result is returned.
			return _symbolIdToSuppressionDistanceOutputMap.TryGetValue(symbolId, out output) && output.SetCustomPrice(priceType, price);
		}

		private void onCustomPriceChanged(object sender, DataEventArgs<TypedPair<SymbolId, PriceType>> e)
		{
			// A payload without a symbol or with PriceType.None is logged and ignored.
			if (e.Data.First == null || e.Data.Second == PriceType.None)
			{
				Log.Error("[OrderTypeSuppressionDistanceManager.onCustomPriceChanged] Inavalid arguments: symbol id: {0}, price type: {1}.", e.Data.First, e.Data.Second);
				return;
			}

			var symbolId = e.Data.First;
			var priceType = e.Data.Second;
			var priceCalculator = _priceCalculatorManager.GetContractPriceCalculator(symbolId, priceType);
			if (priceCalculator == null)
			{
				Log.Error("[OrderTypeSuppressionDistanceManager.onCustomPriceChanged] Can't get calculator.");
				return;
			}

			// The latest price, at index 0, decides the case. A custom price is copied into the
			// output; otherwise the custom price of this type is reset on the cached output.
			var priceKey = priceCalculator.GetLastPrice(0);
			if (priceKey == null)
			{
				Log.Error("[OrderTypeSuppressionDistanceManager.onCustomPriceChanged] Can't get price from calculator.");
				return;
			}

			if (priceKey.Value.IsCustom)
			{
				// The result is discarded, so no change event is raised from this handler.
				setCustomPriceToOutput(symbolId, priceType, priceKey.Value.PriceValue);
				return;
			}

			OrderTypeSuppressionDistanceOutput output;
			if (_symbolIdToSuppressionDistanceOutputMap.TryGetValue(symbolId, out output))
				output.ResetCustomPrice(priceType);
		}
	}
}
