/*
 * Works out, for each order side, how many price levels from the counterpart market price an order
 * keeps the limit-or-stop classification it had at the start of the search, and exposes the two
 * ranges as nullable ints. Subscribe attaches to ask and bid custom-price calculators. Their price
 * and state events run handleMarketDataChange, which caches market data snapshots and recomputes
 * through updateSuppressionRange. The buy side searches the ask calculator and the sell side
 * searches the bid calculator. Depth, custom-price and preference changes also recompute, but they
 * return whether a range changed instead of raising SuppressionRangeChanged.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderTypeSuppressionDistance
{
	internal sealed class OrderTypeSuppressionDistanceOutput : IOrderTypeSuppressionDistanceOutput
	{
		/// <summary>
		/// Extra levels added past a custom price's distance, so the search runs beyond that price.
		/// </summary>
		private const int ADDITIONAL_DOM_DEPTH_FOR_CUSTOM_PRICE = 8;
		/// <summary>
		/// Distance used to read the baseline classification, one step before the first scanned
		/// level.
		/// </summary>
		private const int STARTING_DISTANCE_FOR_SEARCH = -1;
		/// <summary>
		/// Range returned for both sides when fit mode is required, without scanning any levels.
		/// </summary>
		private const int FIT_SUPPRESSION_RANGE = 0;
		private readonly IOrdPosTrkUtility _ordPosTrkUtility;
		private AccountId _accountId;
		private MarketData _askCalculatorMarketData = MarketData.Empty;
		private MarketData _bidCalculatorMarketData = MarketData.Empty;
		private readonly ISymbolSupervisor _symbolSupervisor;
		private readonly SymbolId _symbolId;
		/// <summary>
		/// Null before the first computation, after Unsubscribe, or when no range can be found: no
		/// account, no symbol specification, no calculator, or a caught exception.
		/// </summary>
		private int? _stopsSuppressedByLimitsRangeOnBuySide;
		private int? _stopsSuppressedByLimitsRangeOnSellSide;
		private IContractCustomPriceCalculator? _askCalculator;
		private IContractCustomPriceCalculator? _bidCalculator;
		private bool _isSubscribed;
		private int _domDepth;
		private double? _customPriceOnBuySide;
		private double? _customPriceOnSellSide;
		/// <summary>
		/// True when the last search on that side stopped at a classification change or in fit
		/// mode. False when it ran out of depth, which lets handleMarketDataChange retry once the
		/// depth reaches far enough.
		/// </summary>
		private bool _isRangeFoundOnBuySide;
		private bool _isRangeFoundOnSellSide;

		public event EventHandler<EventArgs>? SuppressionRangeChanged;

		public int? StopsSuppressedByLimitsRangeOnBuySide => _stopsSuppressedByLimitsRangeOnBuySide;

		public int? StopsSuppressedByLimitsRangeOnSellSide => _stopsSuppressedByLimitsRangeOnSellSide;

		public OrderTypeSuppressionDistanceOutput(
			IOrdPosTrkUtility ordPosTrkUtility, ISymbolSupervisor symbolSupervisor, SymbolId symbolId,
			int domDepth)
		{
			_ordPosTrkUtility = ExceptionUtils.EnsureArgumentNotNull(ordPosTrkUtility, nameof(ordPosTrkUtility));
			_symbolSupervisor = ExceptionUtils.EnsureArgumentNotNull(symbolSupervisor, nameof(symbolSupervisor));
			_symbolId = ExceptionUtils.EnsureArgumentNotNull(symbolId, nameof(symbolId));
			_domDepth = domDepth;
			_accountId = AccountData.Empty.AccountId;
		}

		/// <summary>
		/// A repeat call tears down the earlier subscription first. If any argument is null, it
		/// returns after that, leaving the object unsubscribed. Market data is primed only for
		/// calculators already observing; the others catch up through StateChanged. The range is
		/// computed, but no event is raised.
		/// </summary>
		public void Subscribe(IContractCustomPriceCalculator askCalculator,
			IContractCustomPriceCalculator bidCalculator, AccountId accountId)
		{
			if (_isSubscribed)
			{
				Unsubscribe();
				Log.Warn("[OrderTypeSuppressionDistanceOutput.Subscribe] It is already subscribed.");
			}

			if (askCalculator == null || accountId == null || bidCalculator == null)
			{
				return;
			}

			_askCalculator = askCalculator;
			_askCalculator.PriceChanged += onAskPriceChanged;
			_askCalculator.StateChanged += onAskCalculatorStateChanged;
			_bidCalculator = bidCalculator;
			_bidCalculator.PriceChanged += onBidPriceChanged;
			_bidCalculator.StateChanged += onBidCalculatorStateChanged;
			_accountId = accountId;
			_isSubscribed = true;
			if (_askCalculator.GetState().Status == ObserverStatus.ObservingData)
			{
				updateMarketData(PriceType.Ask);
			}

			if (_bidCalculator.GetState().Status == ObserverStatus.ObservingData)
			{
				updateMarketData(PriceType.Bid);
			}

			updateSuppressionRange();
		}

		/// <summary>
		/// Dom depth and custom prices are kept. Returns true when either range was non-null
		/// beforehand, since both are set to null here.
		/// </summary>
		public bool Unsubscribe()
		{
			var sellSideRange = _stopsSuppressedByLimitsRangeOnSellSide;
			var buySideRange = _stopsSuppressedByLimitsRangeOnBuySide;
			if (!_isSubscribed)
			{
				return false;
			}

			if (_askCalculator != null)
			{
				_askCalculator.PriceChanged -= onAskPriceChanged;
				_askCalculator.StateChanged -= onAskCalculatorStateChanged;
				_askCalculator = null;
			}

			if (_bidCalculator != null)
			{
				_bidCalculator.PriceChanged -= onBidPriceChanged;
				_bidCalculator.StateChanged -= onBidCalculatorStateChanged;
				_bidCalculator = null;
			}

			_askCalculatorMarketData = MarketData.Empty;
			_bidCalculatorMarketData = MarketData.Empty;
			_stopsSuppressedByLimitsRangeOnSellSide = null;
			_stopsSuppressedByLimitsRangeOnBuySide = null;
			_accountId = AccountData.Empty.AccountId;
			_isSubscribed = false;
			_isRangeFoundOnBuySide = false;
			_isRangeFoundOnSellSide = false;
			return sellSideRange != _stopsSuppressedByLimitsRangeOnSellSide ||
			       buySideRange != _stopsSuppressedByLimitsRangeOnBuySide;
		}

		/// <summary>
		/// The change result is discarded and no event is raised.
		/// </summary>
		public void SetDomDepth(int domDepth)
		{
			_domDepth = domDepth;
			updateSuppressionRange();
		}

		public bool OnDomCompressionModeChange() => updateSuppressionRange();

		public bool OnTradingPreferencesChanged() => updateSuppressionRange();

		/// <summary>
		/// Ask sets the sell-side custom price and Bid sets the buy side. The ranges are recomputed
		/// only when the stored value differs, and the method returns whether either range changed.
		/// </summary>
		public bool SetCustomPrice(PriceType priceType, double price)
		{
			bool valueChanged;
			switch (priceType)
			{
				case PriceType.Ask:
					valueChanged = DoubleUtility.Compare(_customPriceOnSellSide, price) != 0;
					_customPriceOnSellSide = price;
					break;
				case PriceType.Bid:
					valueChanged = DoubleUtility.Compare(_customPriceOnBuySide, price) != 0;
					_customPriceOnBuySide = price;
					break;
				default:
	    			Log.Warn("[OrderTypeSuppressionDistanceOutput.SetCustomPrice] Price type should be defined.");
					return false;
			}

			if (!valueChanged)
			{
				return false;
			}

			return updateSuppressionRange();
		}

		/// <summary>
		/// Always recomputes, even when no custom price was set.
		/// </summary>
		public bool ResetCustomPrice(PriceType priceType)
		{
			switch (priceType)
			{
				case PriceType.Ask:
					_customPriceOnSellSide = null;
					break;
				case PriceType.Bid:
					_customPriceOnBuySide = null;
					break;
				default:
	    			Log.Warn("[OrderTypeSuppressionDistanceOutput.ResetCustomPrice] Price type should be defined.");
					return false;
			}

			return updateSuppressionRange();
		}

		/// <summary>
		/// Reads the baseline classification at distance -1, then scans levels 0 through
		/// calculationDistance + 1 and returns the last distance before the classification flips.
		/// </summary>
		private int? getStopsSuppressedByLimitsRange(OrderSide orderSide)
		{
			try
			{
				if (AccountData.Empty.AccountId.Equals(_accountId))
				{
					return null;
				}

				var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(_symbolId);
				if (symbolSpecification is null)
				{
					return null;
				}

				// Fit mode short-circuits the search and marks both sides as found, whichever side
				// was asked for.
				if (_ordPosTrkUtility.IsFitModeRequired(symbolSpecification.FullSymbol, _accountId))
				{
					_isRangeFoundOnBuySide = true;
					_isRangeFoundOnSellSide = true;
					return FIT_SUPPRESSION_RANGE;
				}

				// The flag is cleared first, so a search that runs out of depth leaves it false.
				var isBuySide = orderSide == OrderSide.Buy;
				if (isBuySide)
				{
					_isRangeFoundOnBuySide = false;
				}
				else
				{
					_isRangeFoundOnSellSide = false;
				}

				var counterpartPriceCalculator = isBuySide ? _askCalculator : _bidCalculator;
				if (counterpartPriceCalculator == null)
				{
					return null;
				}

				// Classification uses the calculator's current market data, not the snapshot
				// cached by updateMarketData.
				var marketData = counterpartPriceCalculator.MarketData ?? MarketData.Empty;
				var counterpartPrice = counterpartPriceCalculator.GetLastMarketPrice(STARTING_DISTANCE_FOR_SEARCH);
				var isLimitOrderOnCounterpart = _ordPosTrkUtility.IsLimitOrderAction(symbolSpecification.FullSymbol, _accountId,
					isBuySide, counterpartPrice, marketData.LastTrade, marketData.Settlement, marketData.BidPrice,
					marketData.AskPrice);

				var calculationDistance = getCalculationDistance(orderSide);

				// Example: the baseline at -1 is limit, levels 0 and 1 are limit, and level 2 is
				// stop, so the method returns 1. A flip at level 0 returns -1.
				for (var distance = 0; distance <= calculationDistance + 1; distance++)
				{
					if (counterpartPriceCalculator == null)
					{
						return null;
					}

					counterpartPrice = counterpartPriceCalculator.GetLastMarketPrice(distance);
					var isLimitOrderForNextPrice = _ordPosTrkUtility.IsLimitOrderAction(
						symbolSpecification.FullSymbol, _accountId, isBuySide, counterpartPrice, marketData.LastTrade,
						marketData.Settlement, marketData.BidPrice, marketData.AskPrice);
					if (isLimitOrderOnCounterpart != isLimitOrderForNextPrice)
					{
						if (isBuySide)
						{
							_isRangeFoundOnBuySide = true;
						}
						else
						{
							_isRangeFoundOnSellSide = true;
						}

						return distance - 1;
					}

					isLimitOrderOnCounterpart = isLimitOrderForNextPrice;
				}

				// No flip was found within the scanned levels, so this returns the deepest level
				// scanned and the found flag stays false.
				return calculationDistance + 1;
			}
			catch (OrdPosTrkException ex)
			{
				Log.Error(ex, "[OrderTypeSuppressionDistanceOutput.getStopsSuppressedByLimitsRange] Can't define order type.");
				return null;
			}
			catch (InvalidOperationException ex)
			{
				Log.Error(ex, "[OrderTypeSuppressionDistanceOutput.getStopsSuppressedByLimitsRange] Can't define order type.");
				return null;
			}
		}

		/// <summary>
		/// Example: with _domDepth 10 and a custom price 5 levels away, the result is max(5 + 8,
		/// 10) = 13. At 1 level away, max(9, 10) gives 10. Without a custom price or a known
		/// distance, the result is _domDepth.
		/// </summary>
		private int getCalculationDistance(OrderSide orderSide)
		{
			var customPrice = orderSide == OrderSide.Buy ? _customPriceOnBuySide : _customPriceOnSellSide;
			if (_askCalculator == null || _bidCalculator == null || !customPrice.HasValue)
			{
				return _domDepth;
			}

			var distanceForCustomPrice = getPriceDistanceForRangeCalculation(customPrice.Value, orderSide);
			if (distanceForCustomPrice.HasValue)
			{
				distanceForCustomPrice += ADDITIONAL_DOM_DEPTH_FOR_CUSTOM_PRICE;
				return Math.Max(distanceForCustomPrice.Value, _domDepth);
			}

			return _domDepth;
		}

		private int? getPriceDistanceForRangeCalculation(double price, OrderSide orderSide)
		{
			if (_askCalculator == null || _bidCalculator == null)
			{
				return null;
			}

			// The side's custom price is measured on the same counterpart calculator that its
			// range search walks.
			var priceCalculator = orderSide == OrderSide.Buy ? _askCalculator : _bidCalculator;
			return priceCalculator.GetDistance(PriceKey.GetMarketPrice(price));
		}

		/// <summary>
		/// Stores the new snapshot and reports only structural changes. These are a price appearing
		/// or disappearing, or ask and bid swapping order. Example: ask 101 and bid 100 becoming
		/// ask 100 and bid 100 returns true, while ask 101 and bid 100 becoming ask 102 and bid 101
		/// returns false.
		/// </summary>
		private bool updateMarketData(PriceType priceType)
		{
			if (_askCalculator == null || _bidCalculator == null)
			{
				return false;
			}

			MarketData updatedData;
			MarketData previousData;
			switch (priceType)
			{
				case PriceType.Ask:
					updatedData = _askCalculator.MarketData ?? MarketData.Empty;
					previousData = _askCalculatorMarketData;
					_askCalculatorMarketData = updatedData;
					break;
				case PriceType.Bid:
					updatedData = _bidCalculator.MarketData ?? MarketData.Empty;
					previousData = _bidCalculatorMarketData;
					_bidCalculatorMarketData = updatedData;
					break;
				default:
					Log.Warn("[OrderTypeSuppressionDistanceOutput.updateMarketData] Price type is undefined.");
					return false;
			}

			if (updatedData.AskPrice.HasValue != previousData.AskPrice.HasValue ||
			    updatedData.BidPrice.HasValue != previousData.BidPrice.HasValue ||
			    updatedData.LastTrade.HasValue != previousData.LastTrade.HasValue ||
			    updatedData.Settlement.HasValue != previousData.Settlement.HasValue)
			{
				return true;
			}

			return updatedData.AskPrice != null && previousData.AskPrice != null &&
			       updatedData.BidPrice != null && previousData.BidPrice != null &&
			       (previousData.AskPrice > previousData.BidPrice) !=
			       (updatedData.AskPrice > updatedData.BidPrice);
		}

		/// <summary>
		/// Only entering ObservingData triggers a refresh; other states keep the cached snapshot.
		/// </summary>
		private void onBidCalculatorStateChanged(object sender, DataEventArgs<ObserverState> e)
		{
			if (e.Data.Status != ObserverStatus.ObservingData)
			{
				return;
			}

			handleMarketDataChange(PriceType.Bid);
		}

		private void onBidPriceChanged(object sender, EventArgs e)
		{
			handleMarketDataChange(PriceType.Bid);
		}

		private void onAskCalculatorStateChanged(object sender, DataEventArgs<ObserverState> e)
		{
			if (e.Data.Status != ObserverStatus.ObservingData)
			{
				return;
			}

			handleMarketDataChange(PriceType.Ask);
		}

		private void onAskPriceChanged(object sender, EventArgs e)
		{
			handleMarketDataChange(PriceType.Ask);
		}

		/// <summary>
		/// Ask events also check the buy side, and Bid events check the sell side. That side is
		/// recomputed if its last search ran out of depth, a custom price is set, and the
		/// calculation distance now reaches the stored range. A null stored range makes that
		/// comparison false.
		/// </summary>
		private void handleMarketDataChange(PriceType priceType)
		{
			var isMarkDataUpdated = updateMarketData(priceType);
			var itFitOnSellSide = priceType == PriceType.Ask && !_isRangeFoundOnBuySide &&
			                      _customPriceOnBuySide.HasValue &&
			                      getCalculationDistance(OrderSide.Buy) >= _stopsSuppressedByLimitsRangeOnBuySide;
			var itFitOnBuySide = priceType == PriceType.Bid && !_isRangeFoundOnSellSide &&
			                     _customPriceOnSellSide.HasValue && getCalculationDistance(OrderSide.Sell) >=
			                     _stopsSuppressedByLimitsRangeOnSellSide;
			// The event is raised whenever a recompute runs, even if both ranges end up unchanged.
			if (isMarkDataUpdated || itFitOnSellSide || itFitOnBuySide)
			{
				updateSuppressionRange();
				raiseSuppressionRangeChanged();
			}
		}

		private void raiseSuppressionRangeChanged() => SuppressionRangeChanged?.SafeInvoke(this, EventArgs.Empty);

		/// <summary>
		/// Computes the buy side, then the sell side. Each call rewrites the found flags, and fit
		/// mode sets both flags. Returns true if either range differs from its previous value,
		/// including changes to or from null.
		/// </summary>
		private bool updateSuppressionRange()
		{
			var sellSideRange = _stopsSuppressedByLimitsRangeOnSellSide;
			var buySideRange = _stopsSuppressedByLimitsRangeOnBuySide;
			_stopsSuppressedByLimitsRangeOnBuySide = getStopsSuppressedByLimitsRange(OrderSide.Buy);
			_stopsSuppressedByLimitsRangeOnSellSide = getStopsSuppressedByLimitsRange(OrderSide.Sell);
			return sellSideRange != _stopsSuppressedByLimitsRangeOnSellSide ||
			       buySideRange != _stopsSuppressedByLimitsRangeOnBuySide;
		}
	}
}
