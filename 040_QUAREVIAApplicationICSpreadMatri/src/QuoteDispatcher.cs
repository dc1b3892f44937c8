/*
 * QuoteDispatcher caches the latest quote, traded volume, orders position and working orders for
 * one instrument symbol and raises change events to its subscribers. The subscription levels
 * requested from the quote and account statistics providers come from which events currently have
 * handlers. They are only sent after SetResolvedData marks the symbol as resolved, and each
 * injected provider triggers a re-evaluation when it arrives. Incoming quotes and statistics are
 * compared with the cache under _syncRoot, the tick direction is updated, and the events are
 * raised after the lock is released. A dispatcher built with dependency dispatchers provides no
 * quotes until some dependency has a bid or ask price; it then detaches from all of them and
 * subscribes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using SpreadMatrixLib;
using PriceFormatting = QUAREVIA.Framework.Service.PriceFormatting;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
	/// <summary>
	/// Dispatcher part of MVP design which allows to subscribe/unsubscribe to instrument market data.
	/// </summary>
	sealed class QuoteDispatcher : IQuoteDispatcher,
		IReceiver<IQuoteDataProvider>, IReceiver<IAccountStatisticsProvider>, IReceiver<ISpreadMatrixController>, IDisposable
	{
		/// <summary>
		/// Creates a new instance of QuoteDispatcher for a given instrument and quote provider.
		/// </summary>
		public QuoteDispatcher(InstrumentTypes instrumentType, string symbol, IInjector injector,
			ICollection<IQuoteDispatcher> dependencies)
			: this(instrumentType, symbol, injector, QUAREVIAUtils.EnsureArgumentNotNull(dependencies).Count)
		{
			// The list copy is owned by this dispatcher, and clearDependencies later empties it.
			// The delegated constructor has already registered the receivers. Each dependency gets
			// this dispatcher's price handler and is asked to recompute its own subscription.
			// updateDependencies then decides _doesProvideQuotes: with an empty collection it
			// counts as having data, so the dispatcher provides quotes at once.
			_dependencies = new List<IQuoteDispatcher>(dependencies);
			foreach (var provider in _dependencies)
			{
				provider.BestBidAskPriceChanged += dependencyDispatcher_BestBidAskPriceChanged;
				provider.AdjustSubscription();
			}
			updateDependencies();
		}

		/// <summary>
		/// Creates a new instance of QuoteDispatcher for a given instrument and quote provider.
		/// </summary>
		public QuoteDispatcher(InstrumentTypes instrumentType, string symbol, IInjector injector, int legsCount)
		{
			// An empty or null symbol turns quoting off, and then any legsCount is accepted; a
			// non-empty symbol needs a non-zero legsCount. Only exactly one leg marks the
			// dispatcher as native, which SetResolvedData uses to build the description.
			var validSymbol = !String.IsNullOrEmpty(symbol);
			QUAREVIAUtils.VerifyArgument(!validSymbol || legsCount != 0, "legsCount cannot be equal to zero for valid symbol.");
			QUAREVIAUtils.VerifyArgumentNotNull(injector, "injector");
			_doesProvideQuotes = validSymbol;
			_isNative = legsCount == 1;
			_legsCount = legsCount;
			_instrumentType = instrumentType;
			_symbol = symbol;
			RootSymbol = String.Empty;
			_isSymbolResolved = false;

			// The injector supplies the providers and the controller through the InjectObject
			// methods below. A provider that arrives before SetResolvedData only stores itself,
			// because both adjust methods return early while the symbol is unresolved.
			injector.RegisterReceiver<IQuoteDataProvider>(this);
			injector.RegisterReceiver<IAccountStatisticsProvider>(this);
			injector.RegisterReceiver<ISpreadMatrixController>(this);
		}

		void IReceiver<IQuoteDataProvider>.InjectObject(IQuoteDataProvider provider)
		{
			ErrorHandlingUtils.Assert(provider != null, this, "QuoteDataProvider is null.");
			_quoteDataProvider = provider;
			adjustQuotesSubscription();
		}

		void IReceiver<IAccountStatisticsProvider>.InjectObject(IAccountStatisticsProvider provider)
		{
			ErrorHandlingUtils.Assert(provider != null, this, "AccountStatisticsProvider is null.");
			_accountStatisticsProvider = provider;
			adjustAccountStatisticsSubscription();
		}

		/// <summary>
		/// A null controller is reported and ignored, so _isQuareviaDialect keeps its default of
		/// true.
		/// </summary>
		void IReceiver<ISpreadMatrixController>.InjectObject(ISpreadMatrixController spreadMatrixController)
		{
			if (spreadMatrixController == null)
			{
				ErrorHandlingUtils.HandleError(this, "InjectObject request received with null spread matrix controller.");
				return;
			}
			_isQuareviaDialect = spreadMatrixController.IsQuareviaDialect;
		}

		int IQuoteDispatcher.LegsCount
		{
			[DebuggerStepThrough]
			get { return _legsCount; }
		}

		public string Symbol
		{
			[DebuggerStepThrough]
			get { return _symbol; }
		}

		public string LaunchSymbol
		{
			get; private set;
		}

		public string Description
		{
			get; private set;
		}

		bool IQuoteDispatcher.IsSymbolResolved
		{
			[DebuggerStepThrough]
			get { return _isSymbolResolved; }
		}

		ChangeDirection IQuoteDispatcher.TickDirection
		{
			[DebuggerStepThrough]
			get { return _tickDirection; }
		}


		/// <summary>
		/// The quote getters read _lastQuoteData without taking _syncRoot. Between ticks, the
		/// volumes of non-native instruments read as reset values, because updateLastTickData
		/// clears them after every tick.
		/// </summary>
		double IQuoteDispatcher.AskPrice
		{
			[DebuggerStepThrough]
			get { return _lastQuoteData.AskPrice; }
		}

		decimal IQuoteDispatcher.AskCombinedVolume
		{
			[DebuggerStepThrough]
			get { return _lastQuoteData.AskCombinedVolume; }
		}

		decimal IQuoteDispatcher.AskExplicitVolume
		{
			[DebuggerStepThrough]
			get { return _lastQuoteData.AskExplicitVolume; }
		}

		decimal IQuoteDispatcher.AskImpliedVolume
		{
			[DebuggerStepThrough]
			get { return _lastQuoteData.AskImpliedVolume; }
		}

		double IQuoteDispatcher.BidPrice
		{
			[DebuggerStepThrough]
			get { return _lastQuoteData.BidPrice; }
		}

		decimal IQuoteDispatcher.BidCombinedVolume
		{
			[DebuggerStepThrough]
			get { return _lastQuoteData.BidCombinedVolume; }
		}

		decimal IQuoteDispatcher.BidExplicitVolume
		{
			[DebuggerStepThrough]
			get { return _lastQuoteData.BidExplicitVolume; }
		}

		decimal IQuoteDispatcher.BidImpliedVolume
		{
			[DebuggerStepThrough]
			get { return _lastQuoteData.BidImpliedVolume; }
		}

		decimal IQuoteDispatcher.TotalTradedVolume
		{
			[DebuggerStepThrough]
			get { return _lastQuoteData.TradeVolume; }
		}

		/// <summary>
		/// These values are replaced on each statistics update and reset whenever the statistics
		/// subscription level changes.
		/// </summary>
		OrdersPositionData IQuoteDispatcher.OrdersPosition
		{
			[DebuggerStepThrough]
			get { return _lastOrdersPositionData; }
		}

		WorkingOrdersData IQuoteDispatcher.WorkingBuyOrdersData
		{
			[DebuggerStepThrough]
			get { return _lastBuyOrdersData; }
		}

		WorkingOrdersData IQuoteDispatcher.WorkingSellOrdersData
		{
			[DebuggerStepThrough]
			get { return _lastSellOrdersData; }
		}

		/// <summary>
		/// Only Native instruments keep the assigned permissions; every other type stores None.
		/// TradingPermissionsChanged is raised whenever the incoming value differs from the stored
		/// one, even when the stored value ends up the same.
		/// </summary>
		TradingPermissions IQuoteDispatcher.TradingPermissions
		{
			[DebuggerStepThrough]
			get { return _tradingPermissions; }
			set
			{
				if (_tradingPermissions != value)
				{
					_tradingPermissions = _instrumentType == InstrumentTypes.Native
											? value
											: TradingPermissions.None;
					TradingPermissionsChanged.SafeInvoke(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// getSubscriptionLevel reads whether these delegates are non-null. Adding or removing a
		/// handler therefore does not change the provider subscription by itself; that happens only
		/// on the next AdjustSubscription, SetResolvedData, provider injection or Dispose.
		/// </summary>
		event EventHandler IQuoteDispatcher.BestBidAskVolumeChanged
		{
			add { _bestBidAskVolumeChanged = (EventHandler)EventsHelper.AddUniqueSubscriber(_bestBidAskVolumeChanged, value); }
			remove { _bestBidAskVolumeChanged -= value; }
		}

		event EventHandler IQuoteDispatcher.BestBidAskPriceChanged
		{
			add { _bestBidAskPriceChanged = (EventHandler)EventsHelper.AddUniqueSubscriber(_bestBidAskPriceChanged, value); }
			remove { _bestBidAskPriceChanged -= value; }
		}

		event EventHandler IQuoteDispatcher.TradedVolumeChanged
		{
			add { _tradedVolumeChanged = (EventHandler)EventsHelper.AddUniqueSubscriber(_tradedVolumeChanged, value); }
			remove { _tradedVolumeChanged -= value; }
		}

		event EventHandler IQuoteDispatcher.OrdersPositionChanged
		{
			add { _ordersPositionChanged = (EventHandler)EventsHelper.AddUniqueSubscriber(_ordersPositionChanged, value); }
			remove { _ordersPositionChanged -= value; }
		}

		event EventHandler IQuoteDispatcher.WorkingOrdersStateChanged
		{
			add { _workingOrdersStateChanged = (EventHandler)EventsHelper.AddUniqueSubscriber(_workingOrdersStateChanged, value); }
			remove { _workingOrdersStateChanged -= value; }
		}

		public event EventHandler TradingPermissionsChanged;

		/// <summary>
		/// The quote provider must already be injected, otherwise an error is reported. Nothing
		/// happens while _doesProvideQuotes is false, which is the case for an empty symbol or for
		/// dependencies that have no price yet.
		/// </summary>
		void IQuoteDispatcher.AdjustSubscription()
		{
			if (_quoteDataProvider == null)
			{
				ErrorHandlingUtils.HandleError(this, "Unable to adjust subscription: unexpected situation.");
				return;
			}
			if (_doesProvideQuotes)
			{
				adjustSubscriptionLevel();
			}
		}

		/// <summary>
		/// The formatting parameters arrive through the quote subscription, so this and the two
		/// volume formatters below return empty strings until the first
		/// onFormatInfoParametersReceived.
		/// </summary>
		string IQuoteDispatcher.FormatPrice(double price)
		{
			// If we don't have formatting parameters, return an empty string.
			return !_formatInfoParameters.HasValue
				 ? string.Empty
				 : _priceFormatter.Format(price, _formatInfoParameters.Value);
		}

		string IQuoteDispatcher.FormatVolume(decimal volume)
		{

			// If we don't have formatting parameters, return an empty string.
			return !_formatInfoParameters.HasValue
				 ? string.Empty
				 : _priceFormatter.FormatVolume(volume, _formatInfoParameters.Value);
		}

		string IQuoteDispatcher.FormatVolumeHiPrecision(decimal volume)
		{
			// If we don't have formatting parameters, return an empty string.
			return !_formatInfoParameters.HasValue
				 ? string.Empty
				 : _priceFormatter.FormatVolumeHiPrecision(volume, _formatInfoParameters.Value);
		}

		/// <summary>
		/// Returns root symbol name. Empty string if symbol is not resolved.
		/// </summary>
		public string RootSymbol
		{
			get; private set;
		}

		/// <summary>
		/// Set resolved data and adjust subscription.
		/// </summary>
		public void SetResolvedData(QUAREVIA.Framework.Service.ExpressionResolutionManagerContract.IResolvedExpressionData data)
		{
			// _symbol is replaced by the full symbol, so later Subscribe and Unsubscribe calls use
			// the resolved name. Setting _isSymbolResolved unblocks both adjust methods.
			_symbol = data.InstrumentFullSymbol;
			Log.Info("[QuoteDispatcher.SetResolvedData] Full symbol {0} set.", _symbol);
			RootSymbol = data.ContractRootSymbol;
			_isSymbolResolved = true;
			LaunchSymbol = data.LaunchSymbol;
			Description = LaunchSymbol;
			// The description defaults to the launch symbol. For a single-leg, undisposed
			// dispatcher it becomes the launch symbol, or the prefix-stripped full symbol in the
			// dialect, followed by " - " and the post-processed resolved description.
			// _isQuareviaDialect is read here, so a controller injected later does not change a
			// description that is already built.
			if (_isNative && !_isDisposed)
			{
				if (_isQuareviaDialect)
				{
					Description = InstrumentDescription.NativeContractData.RemoveCommodityPrefix(_symbol);
				}
				var expressionType = data.ExpressionType;
				var instrumentDescription = SpreadMatrixModel.PostProcessDescription(data.Description,
					expressionType == QUAREVIA.Framework.Service.ExpressionResolutionManagerContract.ExpressionDataType.Option,
					expressionType == QUAREVIA.Framework.Service.ExpressionResolutionManagerContract.ExpressionDataType.Spread,
					false);
				Description += " - " + instrumentDescription;
			}
			adjustSubscriptionLevel();
		}

		/// <summary>
		/// For Native, price handlers add eOptQuote and volume handlers add eOptVolume. For other
		/// types, volume handlers are ignored, and price handlers give eOptQuote for Commodity and
		/// CommoditySpread or eCalcQuote otherwise. Traded-volume handlers add eTrade for every
		/// type. For example, a Native dispatcher with price and traded handlers yields
		/// eOptQuote|eTrade, and no handlers yields 0.
		/// </summary>
		private ETickFilter getSubscriptionLevel()
		{
			ETickFilter subscriptionLevel = 0;
			if (_instrumentType == InstrumentTypes.Native)
			{
				if (_bestBidAskPriceChanged != null)
				{
					subscriptionLevel |= ETickFilter.eOptQuote;
				}
				if (_bestBidAskVolumeChanged != null)
				{
					subscriptionLevel |= ETickFilter.eOptVolume;
				}
			}
			else
			{
				if (_bestBidAskPriceChanged != null)
				{
					subscriptionLevel = _instrumentType == InstrumentTypes.Commodity || _instrumentType == InstrumentTypes.CommoditySpread
										  ? ETickFilter.eOptQuote
										  : ETickFilter.eCalcQuote;
				}
			}
			if (_tradedVolumeChanged != null)
			{
				subscriptionLevel |= ETickFilter.eTrade;
			}
			return subscriptionLevel;
		}

		private void adjustSubscriptionLevel()
		{
			// applyQuote and onAccountStatisticsRecieved take the same lock, so the cache resets
			// made during re-subscription never interleave with a tick or statistics update.
			lock (_syncRoot)
			{
				adjustQuotesSubscription();
				adjustAccountStatisticsSubscription();
			}
		}

		/// <summary>
		/// Nothing is sent while the computed level equals the last requested one. On a change,
		/// each part of the cached quote that is newly requested is reset, so values from an
		/// earlier subscription are not reported as current. Level 0 unsubscribes; any other level
		/// subscribes again with the full new level and both callbacks.
		/// </summary>
		private void adjustQuotesSubscription()
		{
			if (!_isSymbolResolved)
			{
				return;
			}
			var subscriptionLevel = getSubscriptionLevel();
			if (_lastRequestedLevel != subscriptionLevel)
			{
				// For example, going from eOptQuote to eOptQuote|eOptVolume resets only the
				// volumes and keeps the cached prices.
				if (isSubscribing(_lastRequestedLevel, subscriptionLevel, ETickFilter.eOptVolume))
				{
					_lastQuoteData.ResetVolumes();
				}
				if (isSubscribing(_lastRequestedLevel, subscriptionLevel, ETickFilter.eOptQuote))
				{
					_lastQuoteData.ResetPrices();
				}
				if (isSubscribing(_lastRequestedLevel, subscriptionLevel, ETickFilter.eTrade))
				{
					_lastQuoteData.ResetTradedVolume();
				}
				_lastRequestedLevel = subscriptionLevel;
				if (subscriptionLevel == 0)
				{
					_quoteDataProvider.Unsubscribe(_symbol);
					return;
				}
				var quoteSubscriptionData = new SubscriptionData(subscriptionLevel,
					onQuoteReceived,
					onFormatInfoParametersReceived);
				_quoteDataProvider.Subscribe(_symbol, quoteSubscriptionData);
			}
		}

		/// <summary>
		/// On any level change, all three cached statistics are reset before the provider call,
		/// whether the change adds or removes flags. The new level is recorded after the call.
		/// </summary>
		private void adjustAccountStatisticsSubscription()
		{
			if (!_isSymbolResolved)
			{
				return;
			}

			EAccountStatisticsFilter subscriptionLevel = getStatisticsSubscriptionLevel();

			if (_lastRequestedStatisticsLevel != subscriptionLevel)
			{
				_lastBuyOrdersData.Reset();
				_lastSellOrdersData.Reset();
				_lastOrdersPositionData.Reset();
				if (subscriptionLevel == 0)
				{
					_accountStatisticsProvider.Unsubscribe(_symbol);
				}
				else
				{
					_accountStatisticsProvider.Subscribe(_symbol, subscriptionLevel, onAccountStatisticsRecieved);
				}
				_lastRequestedStatisticsLevel = subscriptionLevel;
			}
		}

		/// <summary>
		/// Position handlers request both ePosition and eOpenInterest, and working-order handlers
		/// request eWorkingOrders; no handlers yields 0, which unsubscribes.
		/// </summary>
		private EAccountStatisticsFilter getStatisticsSubscriptionLevel()
		{
			EAccountStatisticsFilter subscriptionLevel = 0;

			if (_ordersPositionChanged != null)
			{
				subscriptionLevel |= EAccountStatisticsFilter.ePosition;
				subscriptionLevel |= EAccountStatisticsFilter.eOpenInterest;
			}
			if (_workingOrdersStateChanged != null)
			{
				subscriptionLevel |= EAccountStatisticsFilter.eWorkingOrders;
			}

			return subscriptionLevel;
		}

		private void onAccountStatisticsRecieved(object sender, DataEventArgs<AccountStatisticsData> e)
		{
			MarketDataChangeType changeType;
			lock (_syncRoot)
			{
				// Incoming working orders are stamped with the cached quote: buys with the bid and
				// sells with the ask. They must be compared against the old caches before these
				// are replaced.
				var buyOrders = e.Data.WorkingBuyOrdersData;
				buyOrders.SetCurrentPrice(_lastQuoteData.BidPrice);
				var sellOrders = e.Data.WorkingSellOrdersData;
				sellOrders.SetCurrentPrice(_lastQuoteData.AskPrice);
				//check changes
				changeType = _lastOrdersPositionData.Compare(e.Data.OrdersPositionData);
				changeType |= _lastBuyOrdersData.Compare(buyOrders);
				changeType |= _lastSellOrdersData.Compare(sellOrders);

				//update last data					
				_lastBuyOrdersData = buyOrders;
				_lastSellOrdersData = sellOrders;
				_lastOrdersPositionData = e.Data.OrdersPositionData;
			}
			// Listeners are notified after the lock is released, so handlers run without holding
			// _syncRoot.
			notifyListeners(changeType);
		}

		/// <summary>
		/// A rising ask sets Down and a falling ask sets Up. A falling bid sets Up and a rising bid
		/// sets Down. The bid check runs second and wins when both change: ask 100→101 with bid
		/// 99→98 ends as Up. Equal prices, or an unset cached bid or ask, leave the previous
		/// direction unchanged.
		/// </summary>
		private void setTickDirection(QuoteData newQuoteData, MarketDataChangeType changeType)
		{
			if ((changeType & MarketDataChangeType.AskPriceChanged) == MarketDataChangeType.AskPriceChanged || (changeType & MarketDataChangeType.PriceChanged) == MarketDataChangeType.PriceChanged)
			{
				// if ask price is uninitilized, this means we did not fire quotes yet or fired them during a conn loss
				if (PriceVolumePair.IsValidPrice(_lastQuoteData.AskPrice))
				{
					if (_lastQuoteData.AskPrice < newQuoteData.AskPrice)
					{
						_tickDirection = ChangeDirection.Down;
					}
					else if (_lastQuoteData.AskPrice > newQuoteData.AskPrice)
					{
						_tickDirection = ChangeDirection.Up;
					}
				}
			}
			if ((changeType & MarketDataChangeType.BidPriceChanged) == MarketDataChangeType.BidPriceChanged && _lastQuoteData.BidPrice != UninitializedPrice)
			{
				if (_lastQuoteData.BidPrice > newQuoteData.BidPrice)
				{
					_tickDirection = ChangeDirection.Up;
				}
				else if (_lastQuoteData.BidPrice < newQuoteData.BidPrice)
				{
					_tickDirection = ChangeDirection.Down;
				}
			}
		}

		private void updateLastTickData(QuoteData quoteData)
		{
			// A CommoditySpread takes only the ask price from a tick, and other types apply the
			// whole quote. This runs before notifyListeners in applyQuote, so handlers of
			// non-native instruments already see the volumes reset.
			if (_instrumentType == InstrumentTypes.CommoditySpread)
			{
				_lastQuoteData.ApplyAskPrice(quoteData.AskPrice);
			}
			else
			{
				_lastQuoteData.ApplyQuoteData(quoteData);
			}
			if (_instrumentType != InstrumentTypes.Native)
			{
				// volumes are incremental and they are valid ONLY for this tick.

				// apply Quote is used to both set new quote data and update existing data
				// since bast always sends data tick by tick but don't return all columns in each data 
				// we have to store volumes in order to render correct data
				_lastQuoteData.ResetVolumes();
			}
		}

		/// <summary>
		/// Events are raised in a fixed order: price, volume, traded volume, position and working
		/// orders. Each is raised at most once per update, and only the flags in the masks below
		/// select the price and volume events.
		/// </summary>
		private void notifyListeners(MarketDataChangeType marketDataChangeType)
		{
			if ((marketDataChangeType & PriceMarketDataChangeType) != MarketDataChangeType.None)
			{
				_bestBidAskPriceChanged.InvokeEventHandler(this, EventArgs.Empty);
			}

			if ((marketDataChangeType & VolumeMarketDataChangeType) != MarketDataChangeType.None)
			{
				_bestBidAskVolumeChanged.InvokeEventHandler(this, EventArgs.Empty);
			}

			if ((marketDataChangeType & MarketDataChangeType.TradedVolumeChanged) != MarketDataChangeType.None)
			{
				_tradedVolumeChanged.InvokeEventHandler(this, EventArgs.Empty);
			}

			if ((marketDataChangeType & MarketDataChangeType.OrdersPositionChanged) != MarketDataChangeType.None)
			{
				_ordersPositionChanged.InvokeEventHandler(this, EventArgs.Empty);
			}

			if ((marketDataChangeType & MarketDataChangeType.WorkingOrderChanged) != MarketDataChangeType.None)
			{
				_workingOrdersStateChanged.InvokeEventHandler(this, EventArgs.Empty);
			}
		}

		private void onQuoteReceived(object sender, DataEventArgs<QuoteData> args)
		{
			applyQuote(args.Data);
		}

		private void onFormatInfoParametersReceived(object sender, DataEventArgs<FormatInfoParamsCOM> args)
		{
			// The provider's raw format structure is copied field by field into FormatInfoParams.
			// Its integer flags become booleans through Convert.ToBoolean, where non-zero means
			// true. The field is assigned only after the value is fully built.
			var formatInfoParams = args.Data;
			var formatInfoParameters = new FormatInfoParams();
			formatInfoParameters.InfoClassification = formatInfoParams.infoClassification;
			formatInfoParameters.PriceScale.Scale = formatInfoParams.priceScale.scale;
			formatInfoParameters.PriceScale.Fraction = formatInfoParams.priceScale.fraction;
			formatInfoParameters.PriceScale.Base = formatInfoParams.priceScale.@base;
			formatInfoParameters.VolumeScale.ExtraResolution = formatInfoParams.volumeScale.nExtraResolution;
			formatInfoParameters.VolumeScale.ExtraResolutionForHighPrecision = formatInfoParams.volumeScale.nExtraResolutionForHighPrecision;
			var priceDisplaySpec = new PriceDisplaySpecification
			{
				AllowPlusesForHalves = Convert.ToBoolean(formatInfoParams.priceDisplaySpec.bAllowPlusesForHalves),
				AuxDecimalPlaces = formatInfoParams.priceDisplaySpec.auxDecimalPlaces,
				DecimalPlaces = formatInfoParams.priceDisplaySpec.decimalPlaces,
				DecimalSeparator = Convert.ToByte(formatInfoParams.priceDisplaySpec.decimalSeparator),
				DisplayMode = formatInfoParams.priceDisplaySpec.displayMode,
				EliminateDec0 = Convert.ToBoolean(formatInfoParams.priceDisplaySpec.bEliminateDec0),
				ForceSign = Convert.ToBoolean(formatInfoParams.priceDisplaySpec.bForceSign),
				FractionDisplayMode = formatInfoParams.priceDisplaySpec.fractionDisplayMode,
				IsPadded = Convert.ToBoolean(formatInfoParams.priceDisplaySpec.bPadded),
				LimitedFractions = Convert.ToBoolean(formatInfoParams.priceDisplaySpec.bLimitedFractions),
				NumberExtraResolution = formatInfoParams.priceDisplaySpec.nExtraResolution,
				NumberOfChars = formatInfoParams.priceDisplaySpec.nChars,
				PureText = Convert.ToBoolean(formatInfoParams.priceDisplaySpec.bPureText),
				RoundDecimal = Convert.ToBoolean(formatInfoParams.priceDisplaySpec.roundDecimal),
				UseAuxDecimalPlaces = Convert.ToBoolean(formatInfoParams.priceDisplaySpec.useAuxDecimalPlaces),
				UserDefinedDecimalPlaces = Convert.ToBoolean(formatInfoParams.priceDisplaySpec.userDefinedDecimalPlaces),
			};
			formatInfoParameters.PriceDisplaySpecification = priceDisplaySpec;
			_formatInfoParameters = formatInfoParameters;
		}

		private void applyQuote(QuoteData newQuoteData)
		{
			// The change flags combine the quote comparison with any change from stamping new
			// prices on the cached working orders. The tick direction must be computed before
			// updateLastTickData, because it compares the still-cached old prices with the new
			// ones.
			MarketDataChangeType changeType;
			lock (_syncRoot)
			{
				//check changes
				changeType = _lastQuoteData.Compare(newQuoteData);
				changeType |= _lastBuyOrdersData.SetCurrentPrice(newQuoteData.BidPrice);
				changeType |= _lastSellOrdersData.SetCurrentPrice(newQuoteData.AskPrice);
				setTickDirection(newQuoteData, changeType);

				//update last data			
				updateLastTickData(newQuoteData);
			}
			notifyListeners(changeType);
		}

		/// <summary>
		/// True only when the flag is present in the new filter but absent from the old one. For
		/// example, from eOptQuote to eOptQuote|eTrade is true for eTrade and false for eOptQuote.
		/// </summary>
		private static bool isSubscribing(ETickFilter oldFilter, ETickFilter newFilter, ETickFilter flag)
		{
			return (newFilter & flag) == flag && (oldFilter & flag) != flag;
		}

		/// <summary>
		/// This runs at construction and on every dependency price change. Once data is present,
		/// the dependencies are detached and this dispatcher subscribes for itself; until then
		/// AdjustSubscription does nothing.
		/// </summary>
		private void updateDependencies()
		{
			if (checkDependenciesHaveData())
			{
				clearDependencies();
				_doesProvideQuotes = true;
				adjustSubscriptionLevel();
			}
			else
			{
				_doesProvideQuotes = false;
			}
		}

		private bool checkDependenciesHaveData()
		{
			if (_dependencies.Count == 0)
			{
				return true;
			}
			// One dependency with a bid or an ask that differs from UninitializedPrice is enough;
			// the others need no data.
			return (from supporter in _dependencies
					  where supporter.AskPrice != UninitializedPrice || supporter.BidPrice != UninitializedPrice
					  select supporter).Any();
		}

		/// <summary>
		/// The price handler is removed before AdjustSubscription, so each dependency recomputes
		/// its level without this dispatcher's handler.
		/// </summary>
		private void clearDependencies()
		{
			if (_dependencies == null || _dependencies.Count == 0)
			{
				return;
			}
			foreach (var dependency in _dependencies)
			{
				dependency.BestBidAskPriceChanged -= dependencyDispatcher_BestBidAskPriceChanged;
				dependency.AdjustSubscription();
			}
			_dependencies.Clear();
		}

		private void dependencyDispatcher_BestBidAskPriceChanged(object sender, EventArgs e)
		{
			updateDependencies();
		}

		#region IDisposable implementation
		/// <summary>
		/// Clearing every handler makes both computed levels 0, so for a resolved symbol
		/// adjustSubscriptionLevel unsubscribes from whatever was requested. Handlers are only
		/// cleared when a quote provider was injected, and a second call returns at once.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}
			clearDependencies();
			if (_quoteDataProvider != null)
			{
				 _bestBidAskPriceChanged = null;
				_bestBidAskVolumeChanged = null;
				_tradedVolumeChanged = null;
				_ordersPositionChanged = null;
				_workingOrdersStateChanged = null;
				adjustSubscriptionLevel();
			}
			_isDisposed = true;
		}
		#endregion IDisposable implementation

		private enum TradingEntityMetrics
		{
			ApplyQuote = 0,
		}

		/// <summary>
		/// Sentinel compared against the cached bid in setTickDirection and against dependency
		/// prices in checkDependenciesHaveData.
		/// </summary>
		private const double UninitializedPrice = 2147483648.0;

		private const MarketDataChangeType PriceMarketDataChangeType =
			MarketDataChangeType.BidPriceChanged | MarketDataChangeType.AskPriceChanged;

		private const MarketDataChangeType VolumeMarketDataChangeType =
			MarketDataChangeType.BidVolumeChanged | MarketDataChangeType.AskVolumeChanged;

		/// <summary>
		/// Guards the cached market data and the subscription bookkeeping shared between provider
		/// callbacks and subscription changes.
		/// </summary>
		private readonly object _syncRoot = new object();
		private bool _isDisposed;
		private string _symbol;

		private readonly IPriceFormatter _priceFormatter = new PriceFormatting.PriceFormatter();
		/// <summary>
		/// Gates AdjustSubscription. It is set from the symbol in the constructor and then
		/// overridden by updateDependencies.
		/// </summary>
		private bool _doesProvideQuotes;
		private readonly bool _isNative;

		/// <summary>
		/// The caches start in the provider types' uninitialized or unknown states and return to
		/// reset values whenever a subscription level changes.
		/// </summary>
		private QuoteData _lastQuoteData = QuoteData.Uninitialized;
		private OrdersPositionData _lastOrdersPositionData = OrdersPositionData.UnknownPosition;
		private WorkingOrdersData _lastBuyOrdersData = WorkingOrdersData.Unknown;
		private WorkingOrdersData _lastSellOrdersData = WorkingOrdersData.Unknown;
		private TradingPermissions _tradingPermissions;

		private List<IQuoteDispatcher> _dependencies;
		private readonly InstrumentTypes _instrumentType;

		private readonly int _legsCount;
		private IQuoteDataProvider _quoteDataProvider;
		private IAccountStatisticsProvider _accountStatisticsProvider;
		private ChangeDirection _tickDirection;
		/// <summary>
		/// Both levels start at 0, so the first non-zero computed level subscribes, while a first
		/// computed 0 sends nothing.
		/// </summary>
		private ETickFilter _lastRequestedLevel;
		private EAccountStatisticsFilter _lastRequestedStatisticsLevel;
		/// <summary>
		/// Null until the first format parameters arrive, which keeps the Format methods returning
		/// empty strings.
		/// </summary>
		private FormatInfoParams? _formatInfoParameters;
		private bool _isSymbolResolved;
		private EventHandler _bestBidAskPriceChanged;
		private EventHandler _bestBidAskVolumeChanged;
		private EventHandler _tradedVolumeChanged;
		private EventHandler _ordersPositionChanged;
		private EventHandler _workingOrdersStateChanged;

		/// <summary>
		/// Defaults to true until a controller is injected, and is read only in SetResolvedData.
		/// </summary>
		private bool _isQuareviaDialect = true;
	}
}
